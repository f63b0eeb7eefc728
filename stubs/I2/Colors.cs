// Stand-in for I2's Colors enum (rich-text colour names, formatted by I2.StringLoggingExtensions.Colored).
namespace I2
{
    public enum Colors { aqua, black, blue, brown, cyan, darkblue, fuchsia, green, grey, lightblue, lime, magenta, maroon, navy, olive, orange, purple, red, silver, teal, white, yellow }
}
