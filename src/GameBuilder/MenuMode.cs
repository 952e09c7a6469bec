// The builder's screens, in the order of BuildStateController's modes.
namespace GameBuilder
{
    public enum MenuMode
    {
        Home,
        Splash
    }
}
