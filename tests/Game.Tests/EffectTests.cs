/*
 * Checks visual effects and test rigs by letting time run on the host and reading object states.
 * Covered are the assassin's weapon trail, the machine gun's muzzle flash and hit sparks, the
 * loading guard's dots, the test door and animation tester, the first-person weapon slots and
 * motor, and the frame and draw-call counters. RunUntil waits on a condition up to a limit. The
 * trail's emitting flag is set by the trail component's start call and cleared by its fade and
 * clear calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    static InGame G => InGame.Manager;

    [Fact]
    public void TheAssassinsSlashLeavesATrail()
    {
        Play.Map(1, 0);
        EnemyCharController[] spawned = Play.EnterZone(1, 2.5f);
        var assassin = (AssassinController)spawned.First(e => e is AssassinController);
        // Every other spawned enemy is defeated so the assassin is left to act alone.
        Play.Defeat(spawned.Where(x => x != assassin).ToArray());
        WeaponTrail trail = assassin.animator.sequence[0].effects[0].trailEffect;
        // The trail of the first sequence's first effect is registered with the assassin's
        // animation controller.
        Assert.Contains(trail, assassin.animator.animationController.trails);
        // It closes in and slashes by itself: the blade's trail shows through the slash.
        Assert.True(Host.RunUntil(() => trail.isEmitting, 600));
        // The controller's last played state must be the slash while the trail emits.
        Assert.Equal("Slash", assassin.animator.animationController.playing.name);
        Assert.True(Host.RunUntil(() => !trail.isEmitting, 120));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MuzzleFlashesAndSparks()
    {
        Play.Stage(0);
        Play.EnterZone(0, 2.5f);
        Play.Arm();
        GameObject muzzle = G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>().muzzle;
        Assert.False(muzzle.activeSelf);
        // The gun turns it on each frame it fires; it then flickers in size. Its first shot hits
        // the enemy ahead, and the sparks show at the hit.
        float fired = Time.time;
        G.Fire();
        Assert.True(Host.RunUntil(() => muzzle.activeSelf, 60));
        GameObject spark = Object.FindObjectsOfType(typeof(ParticleDestroyer)).Cast<ParticleDestroyer>().First(p => p.name == "Sparks(Clone)").gameObject;
        Host.Step(1);
        // The flicker keeps the muzzle's x scale between 0.1 and 0.5.
        Assert.InRange(muzzle.transform.localScale.x, 0.1f, 0.5f);
        G.StopFire();
        Host.Run(0.3f);
        Assert.False(muzzle.activeSelf);

        // The sparks go out after their particles' duration.
        Host.Run(fired + 0.9f - Time.time);
        Assert.True(spark.activeSelf);
        Host.Run(0.2f);
        Assert.False(spark.activeSelf);
    }

    [Fact]
    public void TheLoadingGuardShowsItsDotsInTurn()
    {
        Play.Title();
        Play.UI.NextMenu(3);
        LoadingRotation loading = Play.UI.ButtonGuard.GetComponent<LoadingRotation>();
        Host.Run(0.4f);
        // After 0.4 s exactly one dot shows, the first; by 0.75 s the second has taken over.
        Assert.Equal(1, loading.display.Count(d => d.activeSelf));
        Assert.True(loading.display[0].activeSelf);
        Host.Run(0.35f);
        Assert.True(loading.display[1].activeSelf);
    }

    [Fact]
    public void TheTestDoorPlaysBackwardsAndTheTesterCyclesWeaponsAndFires()
    {
        Play.Rig();
        DoorTest door = Play.Find<DoorTest>();
        // A negative speed plays the door animation backwards at a fifth of the normal rate.
        Assert.Equal(-0.2f, door.anim["DoorOpen"].speed);

        AnimationTester tester = Play.Find<AnimationTester>();
        Assert.All(tester.AnimLeft, a => Assert.False(a.gameObject.activeSelf));
        tester.isChanged = true;
        Host.Run(1f);
        Assert.True(tester.AnimLeft[0].gameObject.activeSelf && tester.AnimRight[0].gameObject.activeSelf);
        // Setting isChanged shows the first left and right weapons and moves id to 1.
        Assert.Equal(1, tester.id);
        tester.isFiring = true;
        Host.Step(2);
        // Firing plays both animators at double speed.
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
        Play.Rig();
        FPSMain main = Play.Find<FPSMain>();
        FPSInputController input = main.fpsController;
        main.AssignWeapon(0, 0);
        Assert.Equal(0, main.uiWeaponSlot[0].targets[0].param);
        int ammo = Game.Manager.machineGunAmmo;
        main.uiWeaponSlot[0].SendMessage("OnClick");
        Assert.True(input.weapon1 && input.weapon2);
        // Each equip: the left copy mirrored, the right not.
        main.StopFire();
        main.AssignWeapon(1, 2);
        main.uiWeaponSlot[1].SendMessage("OnClick");
        main.StopFire();
        main.uiWeaponSlot[0].SendMessage("OnClick");
        // The last equip mirrors the left copy with an x scale of -1.
        Assert.Equal(-1f, main.currentWeapon[0].transform.localScale.x);
        Assert.Equal(1f, main.currentWeapon[1].transform.localScale.x);
        main.StartFire();
        Host.Run(2.5f);
        // Two and a half seconds of fire use up machine gun ammo.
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
        Play.Rig();
        Host.Run(0.6f);
        // The counter reads 60.00 after 0.6 s of running.
        Assert.Equal("60.00", Play.Find<FPS>().fpsLabel.text);
        Host.Log.Clear();
        Host.Step(1);
        // One step must log at least one line that parses as an integer of 1 or more, the
        // draw-call count.
        Assert.Contains(Host.Log, l => int.TryParse(l, out int n) && n >= 1);
    }
}
