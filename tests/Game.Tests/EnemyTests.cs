using UnityEngine;
using Xunit;

/// <summary>
/// Enemies in a level with the father and the son (GameTest.StartLevel): the zombie's sight, chase
/// and punch, and the ghosts that DieOnDistance sends after a son left behind.
/// </summary>
public class EnemyTests : GameTest
{
    [Fact]
    public void AZombieSeesTheControlledFatherChasesHimAndPunches()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        Zombie zombie = MakeZombie(7f);
        float start = zombie.transform.position.x;

        StepUntil(() => zombie.GetState() == Enemy.eState.Chasing, 120);
        Assert.Equal(Enemy.eState.Chasing, zombie.GetState());
        Assert.True(father.IsInDanger);

        StepUntil(() => father.HealthPoints < 100, 900);

        Assert.True(zombie.transform.position.x < start - 3f, "zombie at " + zombie.transform.position.x);
        Assert.Equal(100 - zombie.attackDamage, father.HealthPoints);
    }

    [Fact]
    public void AChasingZombieClimbsOverAHoistableBoxInItsWay()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        GameObject box = DemoLevel.Solid("Crate", new Vector3(4f, 0.5f, 0f), new Vector3(1f, 1f, 10f));
        box.tag = "Hoistable";
        Zombie zombie = MakeZombie(7f);
        float highest = 0f;

        for (int i = 0; i < 900 && father.HealthPoints == 100; i++)
        {
            Host.Step(1);
            highest = Mathf.Max(highest, zombie.transform.position.y);
        }

        Assert.True(highest >= 1f, "highest " + highest);
        Assert.True(zombie.transform.position.x < 3.5f, "zombie at " + zombie.transform.position.x);
        Assert.True(father.HealthPoints < 100);
    }

    [Fact]
    public void DieOnDistanceSendsGhostsAfterTheSonLeftTooFarBehindThatKillHimAndGoBeforeHeIsBack()
    {
        StartLevel(-30f);
        PlatformerController son = PlatformerController.GetSon();
        Host.RegisterPrefab("Ghost", DemoLevel.Ghost);
        SetConfig(ConfigurationManager.ConfigurationName.DeathElement, "Distance death", "Ghost prefab", Resources.Load("Ghost"));

        // Distance checks start five seconds after the son wakes; he must then stay too far for
        // more than the minimum time (2 s), over checks 1.2 s apart.
        Host.Step(60 * 4);
        Assert.Empty(Object.FindObjectsOfType(typeof(Ghost)));
        Assert.False(son.mvDieOnDistance.AreGhostsActive());

        StepUntil(() => Object.FindObjectsOfType(typeof(Ghost)).Length > 0, 60 * 6);

        Assert.Equal(3, Object.FindObjectsOfType(typeof(Ghost)).Length);
        Assert.True(son.mvDieOnDistance.AreGhostsActive());
        Assert.Same(son, PlatformerController.GetControlled());

        // The ghosts fly at the son and hit him.
        StepUntil(() => son.health.GetLifes() < son.health.maxLifes, 60 * 10);
        Assert.Equal(son.health.maxLifes - 0.25f, son.health.GetLifes());

        // They go on until he dies; he is dead until he is back, and they are gone by then.
        DeathManager deaths = DeathManager.GetInstance();
        StepUntil(() => deaths.DyingProcessStarted, 60 * 40);
        Assert.True(son.IsDead());
        StepUntil(() => !deaths.DyingProcessStarted, 60 * 10);
        Assert.False(son.IsDead());
        Host.Step(60 * 10);
        Assert.Equal(son.health.maxLifes, son.health.GetLifes());
    }

    /// <summary>
    /// The demo's zombie at x, able to hoist itself; it sees farther, runs faster and punches
    /// sooner, from farther.
    /// </summary>
    private static Zombie MakeZombie(float x)
    {
        Zombie zombie = DemoLevel.ZombieEnemy<Zombie>(x);
        zombie.gameObject.AddComponent<AIHoistSkill>();
        zombie.sightDistance = 10f;
        zombie.runSpeed = 3f;
        zombie.prepareForAttack = 0.5f;
        zombie.attackDamageRange = 2.5f;
        return zombie;
    }
}
