namespace Dorsalix.JelloExtension
{
    // Placeholder until the level screen's issue.
    static class BodyExtensions { }
}
