// Stand-in for Unity: joints keep their settings; nothing is solved.
namespace UnityEngine
{
    /// <summary>
    /// Empty here, unlike Unity's enum of Locked, Limited and Free; the structs below likewise have
    /// no fields, while Unity's carry limit, spring and drive settings.
    /// </summary>
    public enum ConfigurableJointMotion
    {
    }

    public struct SoftJointLimit
    {
    }

    public struct JointDrive
    {
    }

    public struct JointLimits
    {
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 axis = new Vector3(1f, 0f, 0f);
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;
    }

    public class FixedJoint : Joint
    {
    }

    public class HingeJoint : Joint
    {
        public JointLimits limits;
        public bool useLimits;
    }

    public class CharacterJoint : Joint
    {
        public Vector3 swingAxis = new Vector3(0f, 1f, 0f);
        public SoftJointLimit lowTwistLimit;
        public SoftJointLimit highTwistLimit;
        public SoftJointLimit swing1Limit;
        public SoftJointLimit swing2Limit;
        public JointDrive rotationDrive;
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis = new Vector3(0f, 1f, 0f);
        public bool configuredInWorldSpace;
        public ConfigurableJointMotion xMotion;
        public ConfigurableJointMotion yMotion;
        public ConfigurableJointMotion zMotion;
        public ConfigurableJointMotion angularXMotion;
        public ConfigurableJointMotion angularYMotion;
        public ConfigurableJointMotion angularZMotion;
        public SoftJointLimit linearLimit;
        public SoftJointLimit lowAngularXLimit;
        public SoftJointLimit highAngularXLimit;
        public SoftJointLimit angularYLimit;
        public SoftJointLimit angularZLimit;
        public JointDrive xDrive;
        public JointDrive yDrive;
        public JointDrive zDrive;
        public JointDrive angularXDrive;
        public JointDrive angularYZDrive;
    }
}
