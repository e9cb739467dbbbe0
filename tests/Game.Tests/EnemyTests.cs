using UnityEngine;
using Xunit;

/// <summary>
/// Enemies in a level with the father and the son (DeathLevel): the zombie's sight, chase and
/// punch, and the ghosts that DieOnDistance sends after a son left behind.
/// </summary>
public class EnemyTests : GameTest
{
    [Fact]
    public void AZombieSeesTheControlledFatherChasesHimAndPunches()
    {
        DeathLevel level = DeathLevel.Start();
        PlatformerController father = level.father;
        Zombie zombie = MakeZombie(new Vector3(7f, 0f, 0f));
        float start = zombie.transform.position.x;

        DeathLevel.StepUntil(() => zombie.GetState() == Enemy.eState.Chasing, 120);
        Assert.Equal(Enemy.eState.Chasing, zombie.GetState());
        Assert.True(father.IsInDanger);

        DeathLevel.StepUntil(() => father.HealthPoints < 100, 900);

        Assert.True(zombie.transform.position.x < start - 3f, "zombie at " + zombie.transform.position.x);
        Assert.Equal(100 - zombie.attackDamage, father.HealthPoints);
    }

    [Fact]
    public void AChasingZombieClimbsOverAHoistableBoxInItsWay()
    {
        DeathLevel level = DeathLevel.Start();
        GameObject box = DeathLevel.Solid("Crate", new Vector3(4f, 0.5f, 0f), new Vector3(1f, 1f, 10f));
        box.tag = "Hoistable";
        Zombie zombie = MakeZombie(new Vector3(7f, 0f, 0f));
        float highest = 0f;

        for (int i = 0; i < 900 && level.father.HealthPoints == 100; i++)
        {
            Host.Step(1);
            highest = Mathf.Max(highest, zombie.transform.position.y);
        }

        Assert.True(highest >= 1f, "highest " + highest);
        Assert.True(zombie.transform.position.x < 3.5f, "zombie at " + zombie.transform.position.x);
        Assert.True(level.father.HealthPoints < 100);
    }

    [Fact]
    public void DieOnDistanceSendsGhostsAfterTheSonStaysTooFarBehindForTheConfiguredTime()
    {
        DeathLevel level = DeathLevel.Start(-30f);
        PlatformerController son = level.son;
        DeathLevel.SetConfig(ConfigurationManager.ConfigurationName.DeathElement, "Distance death", "Ghost prefab", MakeGhostPrefab());

        // Distance checks start five seconds after the son wakes; he must then stay too far for
        // more than the minimum time (2 s), over checks 1.2 s apart.
        Host.Step(60 * 4);
        Assert.Empty(Object.FindObjectsOfType(typeof(Ghost)));
        Assert.False(son.mvDieOnDistance.AreGhostsActive());

        DeathLevel.StepUntil(() => Object.FindObjectsOfType(typeof(Ghost)).Length > 0, 60 * 6);

        Assert.Equal(3, Object.FindObjectsOfType(typeof(Ghost)).Length);
        Assert.True(son.mvDieOnDistance.AreGhostsActive());
        Assert.Same(son, PlatformerController.GetControlled());

        // The ghosts fly at the son and hit him.
        DeathLevel.StepUntil(() => son.health.GetLifes() < son.health.maxLifes, 60 * 10);
        Assert.Equal(son.health.maxLifes - 0.25f, son.health.GetLifes());
    }

    /// <summary>
    /// A zombie facing left, with the parts its scene object has: the hands, the rig under
    /// CTRL_ALL, and a punch clip whose event deals the damage.
    /// </summary>
    private static Zombie MakeZombie(Vector3 position)
    {
        GameObject go = new GameObject("Zombie");
        go.layer = LayerMask.NameToLayer("Zombie");
        go.transform.position = position;
        go.transform.forward = Vector3.left;
        CharacterController controller = go.AddComponent<CharacterController>();
        controller.height = 2f;
        controller.radius = 0.4f;
        controller.center = new Vector3(0f, 1f, 0f);
        go.AddComponent<AudioSource>();
        Animation animation = go.AddComponent<Animation>();
        AnimationClip punch = new AnimationClip();
        AnimationEvent hit = new AnimationEvent();
        hit.time = 0.5f;
        hit.functionName = "DealDamage";
        punch.AddEvent(hit);
        animation.AddClip(punch, "LeftPunch");
        DeathLevel.Child(go, "Hands");

        go.AddComponent<AIAnimationController>();
        go.AddComponent<AIHoistSkill>();
        Zombie zombie = go.AddComponent<Zombie>();
        zombie.CTRL_ALL = DeathLevel.Child(go, "CTRL_ALL").transform;
        zombie.eyeOffset = new Vector3(0f, 1.5f, 0f);
        zombie.walkCollisionCheckOffset = new Vector3(0f, 1f, 0.6f);
        zombie.seeableLayers = 1 << LayerMask.NameToLayer("Players");
        zombie.collisionLayers = 1 << LayerMask.NameToLayer("Platforms");
        zombie.sightDistance = 10f;
        zombie.runSpeed = 3f;
        zombie.prepareForAttack = 0.5f;
        zombie.attackDamageRange = 2.5f;
        return zombie;
    }

    /// <summary>
    /// The ghost prefab of the death configuration: a floating body with the ghost and its attack
    /// effect.
    /// </summary>
    private static GameObject MakeGhostPrefab()
    {
        GameObject ghost = DeathLevel.Prefab("Ghost");
        Rigidbody body = ghost.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 2f;
        ghost.AddComponent<SphereCollider>().isTrigger = true;
        ghost.AddComponent<AudioSource>();
        Ghost component = ghost.AddComponent<Ghost>();
        component.AttackVisualFX = DeathLevel.Prefab("Ghost attack");
        return ghost;
    }
}
