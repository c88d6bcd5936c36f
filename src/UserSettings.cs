/*
 * Holds the colour theme that every control reads, the dark one by default.
 */
namespace Preflop_Mage
{
    public class UserSettings
    {
        public ColorTheme colorTheme = new DarkTheme();
    }
}
