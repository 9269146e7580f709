/*
 * xUnit UI tests for the settings page. Each test runs inside Ui.Run, opens Form1 from a settings
 * JObject through Ui.Ac, sets controls directly, and then checks the controls, the messages
 * collected in Ui.Mesajlar, and the settings file at Ui.AyarDosyasi. They cover saving across a
 * reopen, falling back to designer values, key validation, family filtering and prices, the test
 * image, and template editing.
 */
using Newtonsoft.Json.Linq;

namespace makaleAiBot.Tests;

public class AyarlarTests
{
    /// <summary>
    /// The same path the form derives for templates beside the settings file, so the template test
    /// can clear it and clean up afterwards.
    /// </summary>
    private static readonly string sablonKlasoru = Path.Combine(Path.GetDirectoryName(Ui.AyarDosyasi), "sablonlar");

    /// <summary>
    /// Opens a form with a new temporary save folder and clicks btnEqualizer before the settings
    /// controls are used.
    /// </summary>
    private static Form1 ayarlariAc(string kayitKlasoru)
    {
        Form1 form = Ui.Ac(Ui.StandInAyarlari(kayitKlasoru));
        form.btnEqualizer.PerformClick();
        return form;
    }

    [Fact]
    public void AyarlarKaydedilirVeSonrakiAcilistaOkunur() => Ui.Run(() =>
    {
        // This folder differs from the one the form was opened with, so reading it back from
        // textBox8 shows that the new value was saved.
        string klasor = Ui.GeciciKlasor();
        Form1 form = ayarlariAc(Ui.GeciciKlasor());
        form.textBox1.Text = "sk-deneme";
        form.comboBox1.Text = "gpt-4o";
        form.comboBox2.Text = "English";
        form.numericUpDown4.Value = 7;
        form.textBox8.Text = klasor;
        // Family index 3 is "Flux", and model index 1 within it is flux-pro, as the asserts after
        // reopening confirm.
        form.comboBox5.SelectedIndex = 3;
        form.comboBoxModels.SelectedIndex = 1;
        form.comboBoxSize.Text = "512x512";
        form.modelTransparent.Checked = true;
        form.model2x.Checked = true;
        form.textBox7.Text = "yağlı boya";
        form.Close();

        // Reopening from the file just written shows that each control was saved while the form
        // was open.
        form = Ui.Ac(JObject.Parse(File.ReadAllText(Ui.AyarDosyasi)));
        Assert.Equal(new[] { "sk-deneme", "gpt-4o", "English", klasor, "Flux", "512x512", "yağlı boya" },
            new[] { form.textBox1.Text, form.comboBox1.Text, form.comboBox2.Text, form.textBox8.Text, form.comboBox5.Text, form.comboBoxSize.Text, form.textBox7.Text });
        Assert.Equal(7, form.numericUpDown4.Value);
        Assert.Equal("flux-pro", (form.comboBoxModels.SelectedItem as Form1.ModelItem)?.Id);
        Assert.True(form.modelTransparent.Checked && form.model2x.Checked);
        // A further edit saves again, and the file must still hold apiAdresi equal to
        // Ui.ApiAdresi, so a save keeps that key.
        form.textBox7.Text = "sulu boya";
        Assert.Equal(Ui.ApiAdresi, (string)JObject.Parse(File.ReadAllText(Ui.AyarDosyasi))["apiAdresi"]);
        form.Close();
    });

    [Fact]
    public void EksikYaDaBozukAyarDosyasiDesignerDegerleriyleBaslar() => Ui.Run(() =>
    {
        // null means no file at all and "{ bozuk" means an unparsable one; both must leave the
        // designer defaults.
        foreach (string icerik in new[] { null, "{ bozuk" })
        {
            File.Delete(Ui.AyarDosyasi);
            if (icerik != null) File.WriteAllText(Ui.AyarDosyasi, icerik);
            Form1 form = new Form1();
            form.Show();
            Application.DoEvents();
            Assert.Equal("", form.textBox1.Text);
            Assert.Equal(10, form.numericUpDown4.Value);
            Assert.Equal(new[] { "gpt-4o-mini", "Türkçe" }, new[] { form.comboBox1.Text, form.comboBox2.Text });
            Assert.Equal("dall-e-3", (form.comboBoxModels.SelectedItem as Form1.ModelItem)?.Id);
            // dall-e-3 at 1024x1024 is priced at 0.040 in the price table.
            Assert.Equal("$0.040", form.modelMaaliyet.Text);
            form.Close();
        }
    });

    [Fact]
    public void AnahtarDogrulanirReddedilirBosAnahtarlaIstekYapilmaz() => Ui.Run(() =>
    {
        Form1 form = ayarlariAc(Ui.GeciciKlasor());
        form.comboBox1.Text = "benim-modelim";
        form.button14.PerformClick();
        Assert.False(form.button14.Enabled);
        Assert.True(Ui.Bekle(() => form.button14.Enabled && Ui.Mesajlar.Count > 0));
        // The message counts all six models returned, while the combo box keeps only the four ids
        // containing "gpt" and still shows the typed custom name.
        Assert.Contains("6 model", Ui.Mesajlar[0]);
        Assert.Equal(new object[] { "gpt-4o-mini", "gpt-4o", "gpt-4.1-mini", "gpt-image-1" }, form.comboBox1.Items.Cast<object>());
        Assert.Equal("benim-modelim", form.comboBox1.Text);

        Ui.Mesajlar.Clear();
        form.textBox1.Text = "yanlis-anahtar";
        form.button14.PerformClick();
        Assert.True(Ui.Bekle(() => form.button14.Enabled && Ui.Mesajlar.Count > 0));
        Assert.Contains("Incorrect API key provided: yanlis-anahtar", Ui.Mesajlar[0]);

        Ui.Mesajlar.Clear();
        // A whitespace-only key must produce only the prompt to enter a key.
        form.textBox1.Text = " ";
        form.button14.PerformClick();
        Assert.Equal(new[] { Form1.lang("anahtarGirin") }, Ui.Mesajlar);
        form.Close();
    });

    [Fact]
    public void GorselAileSuzulurMaliyetGosterilirTestGorseliKaydedilir() => Ui.Run(() =>
    {
        string klasor = Ui.GeciciKlasor();
        Form1 form = ayarlariAc(klasor);
        // Index 4 is the Recraft family, whose first model has a price that does not depend on
        // size.
        form.comboBox5.SelectedIndex = 4;
        Assert.Equal(new[] { "Recraft V3", "Recraft V3 SVG" }, form.comboBoxModels.Items.Cast<Form1.ModelItem>().Select(m => m.DisplayName));
        Assert.Equal("Recraft V3", form.comboBoxModels.Text);
        Assert.Equal("$0.040", form.modelMaaliyet.Text);
        form.comboBox5.SelectedIndex = 0;
        form.comboBoxModels.SelectedIndex = 1;
        form.comboBoxSize.Text = "1792x1024";
        // dall-e-2 has neither a 1792x1024 entry nor a size-free entry, so the label shows "-".
        Assert.Equal("-", form.modelMaaliyet.Text);
        form.comboBoxSize.Text = "256x256";
        Assert.Equal("$0.016", form.modelMaaliyet.Text);

        string dosya = Path.Combine(klasor, "test-gorsel.png");
        form.button7.PerformClick();
        // Waits for either the image file or an error message; the next assert prints any messages
        // if the file is missing.
        Assert.True(Ui.Bekle(() => File.Exists(dosya) || Ui.Mesajlar.Count > 0), "bekleme");
        Assert.True(File.Exists(dosya), string.Join(" | ", Ui.Mesajlar));
        // A width of 256 matches the 256x256 size chosen before generating.
        using (System.Drawing.Image gorsel = System.Drawing.Image.FromFile(dosya)) Assert.Equal(256, gorsel.Width);
        // Closes the preview window, found as the last open form that holds a PictureBox.
        Application.OpenForms.Cast<Form>().Last(f => f.Controls.OfType<PictureBox>().Any()).Close();
        form.Close();
    });

    [Fact]
    public void SablonDuzenlenirKaydedilirYenidenOkunur() => Ui.Run(() =>
    {
        // Removing the template folder makes the form write the default template again.
        if (Directory.Exists(sablonKlasoru)) Directory.Delete(sablonKlasoru, true);
        try
        {
            Form1 form = ayarlariAc(Ui.GeciciKlasor());
            // The default template is named after comboBox6's first designer item, "Genel Makale".
            Assert.Equal(new object[] { "Genel Makale" }, form.comboBox6.Items.Cast<object>());
            Assert.Contains("Başlık: [BASLIK]", form.richTextBox3.Text);
            Assert.DoesNotContain("HTML", form.richTextBox3.Text);
            Assert.True(form.checkBox1.Checked);
            form.richTextBox3.Text = "Kısa yaz.\nBaşlık: [BASLIK]";
            form.checkBox1.Checked = false;
            form.button15.PerformClick();
            form.Close();

            form = ayarlariAc(Ui.GeciciKlasor());
            Assert.Equal("Genel Makale", form.comboBox6.Text);
            Assert.Equal("Kısa yaz.\nBaşlık: [BASLIK]", form.richTextBox3.Text);
            Assert.False(form.checkBox1.Checked);
            form.Close();
        }
        finally
        {
            // Deleted again so later tests start from a fresh default template.
            Directory.Delete(sablonKlasoru, true);
        }
    });
}
