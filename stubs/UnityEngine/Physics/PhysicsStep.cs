// Part of the physics stand-in (no Unity counterpart): joins physics to the engine's player loop.
namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        /// <summary>Each fixed step, after FixedUpdate and the rigidbodies' moves: contacts and their messages.</summary>
        static partial void FixedStepPhysics()
        {
            PhysicsContacts.Step();
        }

        static partial void ResetPhysics()
        {
            PhysicsContacts.Reset();
            Physics.gravity = Physics.DefaultGravity;
        }
    }
}
