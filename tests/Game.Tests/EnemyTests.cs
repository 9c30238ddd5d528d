using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static InGame G => InGame.Manager;
    static Vector3 Ahead(float d) => G.BallComp.BallTransform.position + new Vector3(0, 0, d);

    [Theory]
    [InlineData("SpiderMineTiny")]
    [InlineData("Drone")]
    [InlineData("Minion")]
    [InlineData("Assassin")]
    [InlineData("Brute")]
    [InlineData("MechBoss")]
    [InlineData("Destroyer")]
    public void EachKindChasesActsAndDies(string kind)
    {
        Play.Stage();
        var go = (GameObject)Object.Instantiate(Resources.Load("Enemies/" + kind));
        var e = go.GetComponent<EnemyCharController>();
        e.spawnedPoint = new GameObject("Spot").transform;
        e.spawnedPoint.position = Ahead(8);
        e.ResetData();
        Assert.True(e.maxHealth > 0);
        Vector3 start = go.transform.position;
        float player = G.BallComp.PlayerScript.health + G.BallComp.PlayerScript.shield;
        Host.Run(4f);
        Assert.Empty(Host.Errors);
        Assert.True(Vector3.Distance(go.transform.position, start) > 0.1f || G.BallComp.PlayerScript.health + G.BallComp.PlayerScript.shield < player,
            kind + " neither moved nor hurt the player");

        int exp = Game.Manager.exp, level = Game.Manager.playerLevel;
        e.DamageTarget(-(e.maxHealth + e.maxShield) * 4);
        e.DamageTarget(-(e.maxHealth + e.maxShield) * 4);
        Host.Run(3f);
        Assert.True(e.isDead);
        Assert.False(go.activeSelf);
        Assert.True(Game.Manager.exp != exp || Game.Manager.playerLevel > level);
        Assert.Equal(3, Mission.Manager.Enemies);
        Assert.Empty(Host.Errors);
    }
}
