/*
 * Drives the settings page of the partial Form1: the API key and chat model, the image model
 * family, model and size with a per-image price, the article save folder, and prompt templates
 * kept as JSON files in a "sablonlar" folder beside the settings file. Nearly every control
 * handler ends in ayarlariKaydet, so changes are written as they happen. Image controls first pass
 * through gorselAyariDegisti to refresh the price label. sablonlariYukle makes sure a template
 * exists and lists the templates; the comboBox6 selection handler loads the chosen one into
 * secilenSablon, which button15 later writes back to the same file.
 */
using System.Diagnostics;
using makaleAiBot.Resources;
using Newtonsoft.Json;
using OpenAI_API.Models;

namespace makaleAiBot;

// Ayarlar sayfası
public partial class Form1
{
    /// <summary>
    /// Template last loaded by the comboBox6 handler; button15 edits and re-saves this same object,
    /// so fields the editor does not show, such as altBaslikAktifmi, keep their loaded values.
    /// </summary>
    private PromptData secilenSablon;

    /// <summary>
    /// Catalog that comboBox5_SelectedIndexChanged filters by Family; a Family text must equal
    /// comboBox5's item text exactly, or that family lists no models.
    /// </summary>
    private static readonly ModelItem[] gorselModelleri =
    {
        new ModelItem("dall-e-3", "DALL·E 3", "DALL·E"),
        new ModelItem("dall-e-2", "DALL·E 2", "DALL·E"),
        new ModelItem("gpt-image-1", "GPT Image 1", "GPT Image"),
        new ModelItem("stable-diffusion-xl", "Stable Diffusion XL", "Stable Diffusion"),
        new ModelItem("stable-diffusion-3", "Stable Diffusion 3", "Stable Diffusion"),
        new ModelItem("flux-schnell", "Flux Schnell", "Flux"),
        new ModelItem("flux-pro", "Flux Pro", "Flux"),
        new ModelItem("recraft-v3", "Recraft V3", "Recraft (SVG)"),
        new ModelItem("recraft-v3-svg", "Recraft V3 SVG", "Recraft (SVG)")
    };

    // Görsel başına dolar: "model boyut" ya da boyuttan bağımsız "model".
    private static readonly Dictionary<string, decimal> gorselFiyatlari = new Dictionary<string, decimal>
    {
        ["dall-e-3 1024x1024"] = 0.040m, ["dall-e-3 1024x1792"] = 0.080m, ["dall-e-3 1792x1024"] = 0.080m,
        ["dall-e-2 256x256"] = 0.016m, ["dall-e-2 512x512"] = 0.018m, ["dall-e-2 1024x1024"] = 0.020m,
        ["gpt-image-1 1024x1024"] = 0.042m, ["gpt-image-1 1024x1536"] = 0.063m, ["gpt-image-1 1536x1024"] = 0.063m,
        ["stable-diffusion-xl"] = 0.002m, ["stable-diffusion-3"] = 0.035m,
        ["flux-schnell"] = 0.003m, ["flux-pro"] = 0.055m,
        ["recraft-v3"] = 0.040m, ["recraft-v3-svg"] = 0.080m
    };

    /// <summary>
    /// Templates live next to the settings file, not in the article save folder, so changing
    /// textBox8 does not move them.
    /// </summary>
    private string sablonKlasoru => Path.Combine(Path.GetDirectoryName(AyarlarDosyaYolu), "sablonlar");
    /// <summary>
    /// Maps a name as shown in comboBox6 to its file, e.g. "Genel Makale" becomes sablonlar\Genel
    /// Makale.json.
    /// </summary>
    private string sablonYolu(string ad) => Path.Combine(sablonKlasoru, ad + ".json");

    /// <summary>
    /// Sets image control defaults and makes sure at least one template file exists before the
    /// templates are listed.
    /// </summary>
    private void sablonlariYukle()
    {
        // comboBoxModels holds ModelItem objects, so it shows each item's DisplayName.
        comboBoxModels.DisplayMember = "DisplayName";
        comboBox5.SelectedIndex = 0;
        comboBoxSize.Text = "1024x1024";
        Directory.CreateDirectory(sablonKlasoru);
        // With no template files, a default one is written under the name of comboBox6's first
        // item as it stands before the list is rebuilt, so the listing below has at least one
        // entry and SelectedIndex = 0 is valid.
        if (Directory.GetFiles(sablonKlasoru, "*.json").Length == 0)
        {
            PromptData varsayilan = new PromptData { PromptAnaMetin = lang("varsayilanPrompt"), htmlAktifmi = true, altBaslikAktifmi = true };
            File.WriteAllText(sablonYolu((string)comboBox6.Items[0]), JsonConvert.SerializeObject(varsayilan, Formatting.Indented));
        }
        comboBox6.Items.Clear();
        // Rebuilds the list from the files on disk, sorted by name; selecting index 0 then raises
        // the selection handler that loads that template.
        comboBox6.Items.AddRange(Directory.GetFiles(sablonKlasoru, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(ad => ad).ToArray());
        comboBox6.SelectedIndex = 0;
    }

    private void textBox1_TextChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void textBox1_Leave(object sender, EventArgs e) => ayarlariKaydet();
    private void comboBox1_SelectedIndexChanged_1(object sender, EventArgs e) => ayarlariKaydet();
    private void comboBox1_Leave(object sender, EventArgs e) => ayarlariKaydet();

    /// <summary>
    /// Checks the key by listing the account's models; the button stays disabled while the request
    /// runs, so it cannot be started twice.
    /// </summary>
    private async void button14_Click(object sender, EventArgs e)
    {
        // A blank or whitespace-only key never reaches the API.
        if (textBox1.Text.Trim() == "")
        {
            MessageBox.Show(lang("anahtarGirin"));
            return;
        }
        button14.Enabled = false;
        try
        {
            List<Model> modeller = await apiOlustur().Models.GetModelsAsync();
            // Items.Clear can wipe the combo box text, so the typed model name is saved first and
            // put back, letting a custom model name survive the refresh.
            string yazilan = comboBox1.Text;
            comboBox1.Items.Clear();
            // Only ids containing "gpt" are offered, while the message below counts all returned
            // models, e.g. 6 models reported but 4 listed.
            comboBox1.Items.AddRange(modeller.Select(m => m.ModelID).Where(id => id.Contains("gpt")).ToArray<object>());
            comboBox1.Text = yazilan;
            MessageBox.Show(string.Format(lang("anahtarGecerli"), modeller.Count));
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, lang("hata"));
        }
        finally
        {
            button14.Enabled = true;
        }
    }

    /// <summary>
    /// Looks up the per-image price first under "id size", then under the id alone for
    /// size-independent models. For example, dall-e-2 at 256x256 gives "$0.016", flux-pro at any
    /// size gives "$0.055", and dall-e-2 at 1792x1024 matches neither key and shows "-". Settings
    /// are saved in every case.
    /// </summary>
    private void gorselAyariDegisti()
    {
        string id = (comboBoxModels.SelectedItem as ModelItem)?.Id;
        // With no model selected, id is null, so both lookups miss and "-" is shown; the invariant
        // culture keeps a dot as the decimal separator whatever the system locale is.
        modelMaaliyet.Text = gorselFiyatlari.TryGetValue(id + " " + comboBoxSize.Text, out decimal fiyat) || gorselFiyatlari.TryGetValue(id ?? "", out fiyat)
            ? "$" + fiyat.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) : "-";
        ayarlariKaydet();
    }

    /// <summary>
    /// Refills comboBoxModels with the chosen family's models and selects the first one, or nothing
    /// when the family has no entries.
    /// </summary>
    private void comboBox5_SelectedIndexChanged(object sender, EventArgs e)
    {
        comboBoxModels.Items.Clear();
        comboBoxModels.Items.AddRange(gorselModelleri.Where(m => m.Family == comboBox5.Text).ToArray<object>());
        comboBoxModels.SelectedIndex = comboBoxModels.Items.Count > 0 ? 0 : -1;
        gorselAyariDegisti();
    }

    private void comboBoxModels_SelectedIndexChanged(object sender, EventArgs e) => gorselAyariDegisti();
    private void comboBoxSize_SelectedIndexChanged(object sender, EventArgs e) => gorselAyariDegisti();
    private void modelTransparent_CheckedChanged(object sender, EventArgs e) => gorselAyariDegisti();
    private void model2x_CheckedChanged(object sender, EventArgs e) => gorselAyariDegisti();
    private void textBox7_TextChanged_1(object sender, EventArgs e) => gorselAyariDegisti();

    /// <summary>
    /// Generates one image from the test prompt with the current image settings, saves it as
    /// test-gorsel.png in the article folder, and shows it in a separate 512x512 window scaled to
    /// fit.
    /// </summary>
    private async void button7_Click_3(object sender, EventArgs e)
    {
        button7.Enabled = false;
        try
        {
            Bitmap gorsel = await gorselUret(lang("testGorselIstemi"));
            Directory.CreateDirectory(ArticleSaveDir);
            gorsel.Save(Path.Combine(ArticleSaveDir, "test-gorsel.png"), System.Drawing.Imaging.ImageFormat.Png);
            Form pencere = new Form { Text = button7.Text, ClientSize = new Size(512, 512) };
            pencere.Controls.Add(new PictureBox { Dock = DockStyle.Fill, Image = gorsel, SizeMode = PictureBoxSizeMode.Zoom });
            pencere.Show();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, lang("hata"));
        }
        finally
        {
            button7.Enabled = true;
        }
    }

    private void button22_Click(object sender, EventArgs e)
    {
        ayarlariKaydet();
        MessageBox.Show(lang("gorselAyarlariKaydedildi"));
    }

    /// <summary>
    /// Opens the key page in the default browser; if starting the process throws, the address is
    /// shown in a message box instead.
    /// </summary>
    private void label18_Click(object sender, EventArgs e)
    {
        try
        {
            Process.Start("https://platform.openai.com/api-keys");
        }
        catch (Exception)
        {
            MessageBox.Show("https://platform.openai.com/api-keys");
        }
    }

    private void textBox8_TextChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void textBox8_Leave(object sender, EventArgs e) => ayarlariKaydet();

    /// <summary>
    /// textBox8 changes only on OK, and its TextChanged handler then saves the chosen folder.
    /// </summary>
    private void button13_Click_1(object sender, EventArgs e)
    {
        using (FolderBrowserDialog pencere = new FolderBrowserDialog { SelectedPath = textBox8.Text })
        {
            if (pencere.ShowDialog() == DialogResult.OK)
            {
                textBox8.Text = pencere.SelectedPath;
            }
        }
    }

    private void comboBox2_SelectedIndexChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void comboBox2_Leave(object sender, EventArgs e) => ayarlariKaydet();
    private void comboBox2_TextChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void numericUpDown4_ValueChanged(object sender, EventArgs e) => ayarlariKaydet();

    /// <summary>
    /// Loads the template file named by comboBox6.Text and copies its main text and HTML flag into
    /// the editor controls.
    /// </summary>
    private void comboBox6_SelectedIndexChanged_1(object sender, EventArgs e)
    {
        secilenSablon = JsonConvert.DeserializeObject<PromptData>(File.ReadAllText(sablonYolu(comboBox6.Text)));
        richTextBox3.Text = secilenSablon.PromptAnaMetin;
        checkBox1.Checked = secilenSablon.htmlAktifmi;
        ayarlariKaydet();
    }

    /// <summary>
    /// Writes the editor text and the HTML checkbox back into secilenSablon and overwrites that
    /// template's file as indented JSON.
    /// </summary>
    private void button15_Click(object sender, EventArgs e)
    {
        secilenSablon.PromptAnaMetin = richTextBox3.Text;
        secilenSablon.htmlAktifmi = checkBox1.Checked;
        File.WriteAllText(sablonYolu(comboBox6.Text), JsonConvert.SerializeObject(secilenSablon, Formatting.Indented));
        MessageBox.Show(lang("sablonKaydedildi"));
    }
}
