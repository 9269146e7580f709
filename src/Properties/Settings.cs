/*
 * Declares an internal Settings class that has no members.
 */
namespace makaleAiBot.Properties
{
    internal class Settings
    {
    }
}
