using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    [Fact]
    public void SequencesPlayTheirEffectsAndTrails()
    {
        Play.Title();
        Animator seq = null;
        GameObject sparks = null, other = null;
        WeaponTrail trail = null;
        Host.Batch(() =>
        {
            var go = new GameObject("Robot", typeof(Animation), typeof(AnimationController));
            seq = go.AddComponent<Animator>();
            seq.animator = go.GetComponent<Animation>();
            seq.animator.clip = new AnimationClip { name = "Slash" };
            seq.animationController = go.GetComponent<AnimationController>();
            sparks = Host.Child(go, "Sparks", typeof(ParticleSystem));
            other = Host.Child(go, "Glow");
            trail = Host.Child(go, "Trail", typeof(WeaponTrail)).GetComponent<WeaponTrail>();
            seq.sequence = new[]
            {
                new AnimationSheet { animation = "Slash", speed = 2, effects = new[] { new SpecialEffect { particles = sparks.GetComponent<ParticleSystem>(), otherEffects = other, delayIn = 0.1f, delayOut = 0.3f, callbackIn = "", callbackOut = "" } } },
                new AnimationSheet { animation = "Swing", speed = 1, effects = new[] { new SpecialEffect { trailEffect = trail, delayIn = 0.1f, delayOut = 0.2f, callbackIn = "", callbackOut = "" } } },
            };
        });
        Host.Step(1);
        Assert.Contains(trail, seq.animationController.trails);
        Assert.False(sparks.activeSelf);

        seq.StartCoroutine(seq.PlaySequences(0, 0));
        Host.Run(0.2f);
        Assert.True(seq.isPlaying && sparks.activeSelf && other.activeSelf);
        Assert.Equal(2f, seq.animator["Slash"].speed);
        Host.Run(0.5f);
        Assert.False(seq.isPlaying || sparks.activeSelf);

        seq.StartCoroutine(seq.Attack(1));
        Host.Run(0.15f);
        Assert.True(trail.isEmitting);
        Assert.Equal("Swing", seq.animationController.playing.name);
        Host.Run(0.3f);
        Assert.False(trail.isEmitting);
    }

    [Fact]
    public void FlashesParticlesLoadingAndDoors()
    {
        Play.Title();
        var flash = new GameObject("Flash");
        flash.AddComponent<MuzzleFlashAnimate>();
        Assert.False(flash.activeSelf);
        flash.SetActiveRecursively(true);
        Host.Step(1);
        Assert.False(flash.activeSelf);
        // The muzzle turns it on each frame it fires; it then flickers in size.
        flash.SetActiveRecursively(true);
        Host.Step(1);
        Assert.InRange(flash.transform.localScale.x, 0.1f, 0.5f);

        GameObject spark = null;
        Host.Batch(() =>
        {
            spark = new GameObject("Spark", typeof(ParticleSystem));
            spark.GetComponent<ParticleSystem>().duration = 0.5f;
            var d = spark.AddComponent<ParticleDestroyer>();
            d.autodestruct = true;
            d.delay = 0.2f;
        });
        Host.Run(0.5f);
        Assert.True(spark.activeSelf);
        Host.Run(0.3f);
        Assert.False(spark.activeSelf);

        LoadingRotation loading = null;
        Host.Batch(() =>
        {
            loading = new GameObject("Loading").AddComponent<LoadingRotation>();
            loading.display = Enumerable.Range(0, 3).Select(i => Host.Child(loading.gameObject, "Dot" + i)).ToArray();
        });
        Host.Run(0.4f);
        Assert.Equal(1, loading.display.Count(d => d.activeSelf));
        Assert.True(loading.display[0].activeSelf);
        Host.Run(0.35f);
        Assert.True(loading.display[1].activeSelf);

        var door = Scenes.Make<DoorTest>("Door", d => { d.anim = d.gameObject.AddComponent<Animation>(); d.anim.clip = d.anim["DoorOpen"].clip; });
        door.Start();
        Assert.Equal(-0.2f, door.anim["DoorOpen"].speed);
        Assert.True(door.anim.IsPlaying("DoorOpen"));
    }

    [Fact]
    public void AnimationTesterCyclesWeaponsAndFires()
    {
        Play.Title();
        AnimationTester tester = null;
        Host.Batch(() =>
        {
            tester = new GameObject("Tester").AddComponent<AnimationTester>();
            tester.AnimLeftParent = Host.Child(tester.gameObject, "Left").transform;
            tester.AnimRightParent = Host.Child(tester.gameObject, "Right").transform;
            for (int i = 0; i < 2; i++)
            {
                Host.Child(tester.AnimLeftParent.gameObject, "L" + i, typeof(Animation));
                Host.Child(tester.AnimRightParent.gameObject, "R" + i, typeof(Animation));
            }
            tester.Animator = new[] { tester.gameObject.AddComponent<Animation>(), null, null };
        });
        Host.Step(2);
        Assert.All(tester.AnimLeft, a => Assert.False(a.gameObject.activeSelf));
        tester.isChanged = true;
        Host.Run(1f);
        Assert.True(tester.AnimLeft[0].gameObject.activeSelf && tester.AnimRight[0].gameObject.activeSelf);
        Assert.Equal(1, tester.id);
        tester.Animator[0]["Fire"].clip.length = 1;
        tester.isFiring = true;
        Host.Step(2);
        Assert.Equal(2f, tester.Animator[1]["Take 001"].speed);
        Assert.True(tester.Animator[0].IsPlaying("Fire"));
        Assert.Equal(2f, tester.Animator[0]["Fire"].speed);
        Assert.Empty(Host.Errors);
    }
}

public class FirstPersonTests
{
    [Fact]
    public void SlotButtonsEquipMirroredWeaponsThatFireAndTheMotorMoves()
    {
        Play.Stage();
        FPSMain main = null;
        FPSInputController input = null;
        Host.Batch(() =>
        {
            var body = new GameObject("FPSBody", typeof(CharacterController), typeof(CharacterMotor), typeof(Animation));
            body.transform.position = new Vector3(30, 1, 30);
            input = body.AddComponent<FPSInputController>();
            input.animator = body.GetComponent<Animation>();
            main = new GameObject("FPSMain").AddComponent<FPSMain>();
            main.fpsController = input;
            main.weaponSlot = new[] { Host.Child(body, "SlotL").transform, Host.Child(body, "SlotR").transform };
            main.currentWeapon = new GameObject[2];
            main.uiWeaponSlot = Enumerable.Range(0, 2).Select(i =>
            {
                var b = new GameObject("Slot" + i).AddComponent<UIButtonEvent>();
                b.targets = new[] { new UIButtonEvent.Target { target = main.gameObject, functionName = "ChangeWeapon" } };
                return b;
            }).ToArray();
        });
        Host.Step(1);
        Item.Manager.selectedWeapon = 0;
        main.AssignWeapon(0, 0);
        Assert.Equal(0, main.uiWeaponSlot[0].targets[0].param);
        int ammo = Game.Manager.machineGunAmmo;
        main.uiWeaponSlot[0].SendMessage("OnClick");
        Assert.True(input.weapon1 && input.weapon2);
        // The pooled copies come back for the next equip: left mirrored, right not, each time.
        main.StopFire();
        main.AssignWeapon(1, 2);
        main.uiWeaponSlot[1].SendMessage("OnClick");
        main.StopFire();
        main.uiWeaponSlot[0].SendMessage("OnClick");
        Assert.Equal(-1f, main.currentWeapon[0].transform.localScale.x);
        Assert.Equal(1f, main.currentWeapon[1].transform.localScale.x);
        main.StartFire();
        Host.Run(2.5f);
        Assert.True(Game.Manager.machineGunAmmo < ammo);
        main.StopFire();
        Host.Run(0.5f);
        Assert.False(input.weapon1.onfire || input.weapon2.onfire);

        // Half a stick ahead asks the motor for a quarter of its speed (the input is squared); the
        // jump button asks it to jump.
        CharacterMotor motor = input.GetComponent<CharacterMotor>();
        input.PassMoveDeltaPosition(new Vector2(0, 0.5f));
        Host.SetButton("Jump", true);
        Host.Step(1);
        Assert.Equal(new Vector3(0, 0, 0.25f), motor.inputMoveDirection);
        Assert.True(motor.inputJump);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CountersShowFramesAndDrawCalls()
    {
        Play.Title();
        var fps = Scenes.Make<FPS>("FPS", f => f.fpsLabel = f.gameObject.AddComponent<UILabel>());
        Host.Run(0.6f);
        Assert.Equal("60.00", fps.fpsLabel.text);

        new GameObject("Visible", typeof(MeshRenderer));
        Scenes.Make<DrawCallsJS>("DrawCalls");
        Host.Log.Clear();
        Host.Step(1);
        Assert.Contains(Host.Log, l => int.TryParse(l, out int n) && n >= 1);
    }
}
