/*
 * xUnit UI tests for the title page. Each test opens Form1 through Ui.Ac, clicks btnPlaylist and
 * button8, and then works with keyword input, generation, the title list tools and the saving of
 * the title count. Generation goes to the API configured by Ui.StandInAyarlari, and the asserts
 * expect its replies in a fixed form, such as "kedi maması Hakkında Bilmeniz Gereken 3 Şey".
 */
using Newtonsoft.Json.Linq;

namespace makaleAiBot.Tests;

public class BaslikTests
{
    private static Form1 sayfayiAc(JObject ayarlar = null)
    {
        Form1 form = Ui.Ac(ayarlar ?? Ui.StandInAyarlari(Ui.GeciciKlasor()));
        form.btnPlaylist.PerformClick();
        form.button8.PerformClick();
        return form;
    }

    /// <summary>
    /// Calls a protected On… method of the control through reflection, raising Click or KeyDown
    /// without real input.
    /// </summary>
    private static void olay(Control kontrol, string yontem, EventArgs e) =>
        kontrol.GetType().GetMethod(yontem, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(kontrol, new object[] { e });

    /// <summary>
    /// Waits until button9 is enabled again, which happens in the finally block once generation
    /// ends.
    /// </summary>
    private static void uret(Form1 form)
    {
        form.button9.PerformClick();
        Assert.True(Ui.Bekle(() => form.button9.Enabled));
    }

    [Fact]
    public void IkiAnahtarKelimedenSayiKadarBaslikUretilir() => Ui.Run(() =>
    {
        Form1 form = sayfayiAc();
        // The blank line is dropped and "  2024 bahçe  " is trimmed, so two keywords times 3 give
        // 6 titles, and the second keyword's titles start at index 3.
        form.richTextBox1.Text = "kedi maması\n\n  2024 bahçe  \n";
        form.numericUpDown1.Value = 3;
        uret(form);
        string[] basliklar = form.listBox1.Items.Cast<string>().ToArray();
        Assert.Equal(6, basliklar.Length);
        Assert.Equal("kedi maması Hakkında Bilmeniz Gereken 3 Şey", basliklar[0]);
        Assert.Contains("2024 bahçe", basliklar[3]);
        Assert.Contains("6", form.label30.Text);
        Assert.Contains("(6)", form.label2.Text);
        form.Close();
    });

    [Fact]
    public void DosyadakiAnahtarKelimelerdenBaslikUretilir() => Ui.Run(() =>
    {
        Form1 form = sayfayiAc();
        Assert.True(form.richTextBox1.Visible && !form.listBox4.Visible && !form.donguListTitle.Visible);
        form.radioButton2.Checked = true;
        Assert.True(form.listBox4.Visible && form.donguListTitle.Visible && form.donguDosyaSec.Visible && !form.richTextBox1.Visible);
        string dosya = Ui.GeciciKlasor() + ".txt";
        File.WriteAllText(dosya, "çay\n\n  kahve \n");
        form.anahtarKelimeDosyasiOku(dosya);
        Assert.Equal(new[] { "çay", "kahve" }, form.listBox4.Items.Cast<string>());
        Assert.Equal(Path.GetFileName(dosya), form.label21.Text);
        // In file mode the text box is ignored: two keywords from the file times 2 give 4 titles.
        form.richTextBox1.Text = "yok sayılır";
        form.numericUpDown1.Value = 2;
        uret(form);
        Assert.Equal(4, form.listBox1.Items.Count);
        Assert.Contains("kahve", (string)form.listBox1.Items[3]);
        olay(form.pictureBox2, "OnClick", EventArgs.Empty);
        Assert.Empty(form.listBox4.Items);
        Assert.Equal("", form.label21.Text);
        form.Close();
    });

    [Fact]
    public void BaslikListesiAraclari() => Ui.Run(() =>
    {
        Form1 form = sayfayiAc();
        form.listBox1.Items.AddRange(new object[] { "A", "B", "C" });
        Assert.False(form.button20.Enabled);
        form.listBox1.SelectedIndex = 1;
        Assert.True(form.button20.Enabled);
        form.button20.PerformClick();
        Assert.Equal(new[] { "A", "C" }, form.listBox1.Items.Cast<string>());
        Assert.Contains("(2)", form.label2.Text);
        string dosya = Ui.GeciciKlasor() + ".txt";
        form.basliklariKaydet(dosya);
        Assert.Equal(new[] { "A", "C" }, File.ReadAllLines(dosya));
        form.button5.PerformClick();
        Assert.Equal("A" + Environment.NewLine + "C", Clipboard.GetText());
        // The first click fills the grid with A and C; after D is added, the second click appends
        // A, C and D below them, giving five rows.
        form.button17.PerformClick();
        form.listBox1.Items.Add("D");
        form.button17.PerformClick();
        Assert.Equal(new[] { "A", "C", "A", "C", "D" }, form.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Baslik"].Value));
        Assert.Equal("A\nC\nA\nC\nD", form.richTextBox2.Text);
        form.listBox1.SelectedIndex = 0;
        // Delete removes the selected A from the list of A, C and D.
        olay(form.listBox1, "OnKeyDown", new KeyEventArgs(Keys.Delete));
        Assert.Equal(new[] { "C", "D" }, form.listBox1.Items.Cast<string>());
        form.button18.PerformClick();
        Assert.Empty(form.listBox1.Items);
        Assert.Contains("(0)", form.label2.Text);
        form.Close();
    });

    [Fact]
    public void EksikAnahtarKelimeSayiVeYanlisAnahtarReddedilir() => Ui.Run(() =>
    {
        // An empty key in the settings makes the first click fail on the key check.
        JObject ayarlar = Ui.StandInAyarlari(Ui.GeciciKlasor());
        ayarlar["textBox1"] = "";
        Form1 form = sayfayiAc(ayarlar);
        form.richTextBox1.Text = "kedi";
        form.button9.PerformClick();
        form.textBox1.Text = Ui.ApiAnahtari;
        form.richTextBox1.Text = " \n";
        form.button9.PerformClick();
        form.richTextBox1.Text = "kedi";
        form.numericUpDown1.Value = 0;
        form.button9.PerformClick();
        // Each of the three clicks shows one message, in the order of the checks: key, keywords,
        // count.
        Assert.True(Ui.Bekle(() => Ui.Mesajlar.Count == 3, 3000));
        Assert.Equal(new[] { "apiAnahtariYok", "anahtarKelimeYok", "baslikSayisiSifir" }.Select(Form1.lang), Ui.Mesajlar);
        Assert.Empty(form.listBox1.Items);
        form.numericUpDown1.Value = 2;
        // With a wrong key the request fails, so its error lands in label30 and no titles are
        // added.
        form.textBox1.Text = "yanlis-anahtar";
        uret(form);
        Assert.Empty(form.listBox1.Items);
        Assert.Contains("Incorrect API key", form.label30.Text);
        form.Close();
    });

    [Fact]
    public void BaslikSayisiYenidenAcilistaKorunur() => Ui.Run(() =>
    {
        Form1 form = sayfayiAc();
        // The value is saved when it changes and read back when a new form opens from the settings
        // file.
        form.numericUpDown1.Value = 37;
        form.Close();
        form = Ui.Ac(JObject.Parse(File.ReadAllText(Ui.AyarDosyasi)));
        Assert.Equal(37, form.numericUpDown1.Value);
        form.Close();
    });
}
