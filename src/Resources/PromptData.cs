/*
 * Plain data holder: a prompt text and two boolean flags, with no behavior.
 */
namespace makaleAiBot.Resources
{
    public class PromptData
    {
        public string PromptAnaMetin { get; set; }
        public bool htmlAktifmi { get; set; }
        public bool altBaslikAktifmi { get; set; }
    }
}
