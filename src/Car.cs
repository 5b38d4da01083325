namespace JelloCar.JelloPhysicsUtils
{
    // Placeholder until the level screen's issue.
    class Car { }
}
