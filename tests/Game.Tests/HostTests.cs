using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void ResourcePoolHandsOutCopiesAndGrows()
    {
        World.FirstStart();
        Host.RegisterResource("Items/ItemDrop", Host.Prefab("ItemDrop", typeof(ItemDrop)));
        var go = new GameObject("Resource", typeof(Resource));
        Host.Step();
        Assert.Same(go.GetComponent<Resource>(), Resource.Manager);

        Resource.Manager.resourceList.ResourceFolderLoader(new[] { "Items" }, new[] { 1 });
        GameObject first = Resource.Manager.resourceList.RequestItem("ItemDrop");
        GameObject second = Resource.Manager.resourceList.RequestItem("ItemDrop");

        Assert.NotSame(first, second);
        Assert.True(first.active && second.active);
        Assert.Equal("ItemDrop", second.name);
        Assert.Equal(2, Resource.Manager.resourceList.entryList[0].itemCount);
        Assert.Null(Resource.Manager.resourceList.RequestItem("Missing"));
    }
}
