namespace makaleAiBot
{
    /// <summary>
    /// net48 has no generated ApplicationConfiguration; this does what Program.cs expects of it.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
