/*
 * UI tests that open Form1 through the Ui helpers, fill the title grid, and run, stop or check the
 * article page end to end. Each test runs through Ui.Run and closes its form. Writing tests take
 * their settings from Ui.StandInAyarlari with a temporary folder and inspect the HTML, PNG and
 * table.xlsx files written there. Messages shown by the form are read back from Ui.Mesajlar, and
 * private state is reached by reflection.
 */
using System.Drawing;
using System.Reflection;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;

namespace makaleAiBot.Tests;

public class MakaleTests
{
    /// <summary>
    /// Clicks btnMedia and then button2 before the grid is used.
    /// </summary>
    private static Form1 sayfaAc(JObject ayarlar)
    {
        Form1 form = Ui.Ac(ayarlar);
        form.btnMedia.PerformClick();
        form.button2.PerformClick();
        return form;
    }

    /// <summary>
    /// Row 0 already exists, and button4 adds each further row. Values go into columns by position,
    /// so column 0 is the title and the later ones are subtitles.
    /// </summary>
    private static void satirlar(Form1 form, params string[][] satirlar)
    {
        for (int i = 0; i < satirlar.Length; i++)
        {
            if (i > 0) form.button4.PerformClick();
            form.dataGridView.CurrentCell = form.dataGridView.Rows[i].Cells[0];
            for (int j = 0; j < satirlar[i].Length; j++) form.dataGridView.Rows[i].Cells[j].Value = satirlar[i][j];
        }
    }

    private const BindingFlags Gizli = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Checks that the grid row count and the private makaleListesi count both equal the expected
    /// number.
    /// </summary>
    private static void hizali(Form1 form, int satir) => Assert.Equal(new[] { satir, satir },
        new[] { form.dataGridView.Rows.Count, ((System.Collections.IList)typeof(Form1).GetField("makaleListesi", Gizli).GetValue(form)).Count });

    /// <summary>
    /// The output folder the tests read from, built from textBox8 and textBox2.
    /// </summary>
    private static string klasor(Form1 form) => Path.Combine(form.textBox8.Text, form.textBox2.Text);

    private static void calistir(Form1 form)
    {
        form.button11.PerformClick();
        // The start button becomes enabled again only in bitir, so this waits up to 60 seconds for
        // the run to finish.
        Assert.True(Ui.Bekle(() => form.button11.Enabled, 60000));
    }

    [Fact]
    public void ListeDuzenlemeSatirlariVeOnizlemeyiHizaliTutar() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(null);
        satirlar(form, new[] { "Kedi" }, new[] { "Köpek", "Mama" }, new[] { "Kuş" });
        form.dataGridView.CurrentCell = form.dataGridView.Rows[1].Cells[0];
        // Deleting the middle row of three leaves two aligned rows, and the preview lists the
        // remaining titles.
        form.button21.PerformClick();
        hizali(form, 2);
        Assert.Equal("Kedi\nKuş", form.richTextBox2.Text);
        Clipboard.SetText("Balık\tAkvaryum\r\nTavşan");
        form.dataGridView.CurrentCell = form.dataGridView.Rows[1].Cells[0];
        // Pasting two tab-separated lines at row 1 overwrites "Kuş", adds "Tavşan", and leaves an
        // empty last row, giving four rows in all.
        typeof(Control).GetMethod("OnKeyDown", Gizli).Invoke(form.dataGridView, new object[] { new KeyEventArgs(Keys.Control | Keys.V) });
        hizali(form, 4);
        Assert.Equal("Akvaryum", form.dataGridView.Rows[1].Cells[1].Value);
        Assert.Equal("Kedi\nBalık (#: Akvaryum)\nTavşan\n", form.richTextBox2.Text);
        form.button3.PerformClick();
        // After button3 and clicks on the headers of columns 0 and 4, the row order, the alignment
        // and the preview are all unchanged.
        foreach (int sutun in new[] { 0, 4 })
            typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", Gizli).Invoke(form.dataGridView, new object[] { new DataGridViewCellMouseEventArgs(sutun, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
        hizali(form, 4);
        Assert.Equal(new object[] { "Kedi", "Balık", "Tavşan", null }, form.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
        Assert.Equal("Kedi\nBalık (#: Akvaryum)\nTavşan\n", form.richTextBox2.Text);
        // Clearing, and then deleting the only row, both still leave one aligned row.
        form.button23.PerformClick();
        hizali(form, 1);
        Assert.Equal("", form.richTextBox2.Text);
        form.dataGridView.CurrentCell = form.dataGridView.Rows[0].Cells[0];
        form.button21.PerformClick();
        hizali(form, 1);
        form.Close();
    });

    [Fact]
    public void IkiMakaleIkiHtmlVeTabloSatiriYazar() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.StandInAyarlari(Ui.GeciciKlasor()));
        satirlar(form, new[] { "Kedi Bakımı", "Beslenme", "Oyun" }, new[] { "Köpek Eğitimi" });
        calistir(form);
        // Both titles are written, giving two HTML files and a table with a header row plus one
        // row per article.
        Assert.Equal("Bitti: 2 makale yazıldı.", form.statusText.Text);
        Assert.Equal(2, Directory.GetFiles(klasor(form), "*.html").Length);
        string html = File.ReadAllText(Path.Combine(klasor(form), "Kedi Bakımı.html"));
        // With checkBox1 off, the reply is wrapped in p tags by makaleYaz.
        Assert.Contains("<p>Beslenme", html);
        using ExcelPackage paket = new ExcelPackage(new FileInfo(Path.Combine(klasor(form), "table.xlsx")));
        ExcelWorksheet sayfa = paket.Workbook.Worksheets[0];
        Assert.Equal(3, sayfa.Dimension.End.Row);
        Assert.Equal("title", sayfa.Cells[1, 1].Text);
        Assert.Equal("Köpek Eğitimi", sayfa.Cells[3, 1].Text);
        form.Close();
    });

    [Fact]
    public void GorselliMakaleSvgGorselleriKaydederVeEtiketler() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.StandInAyarlari(Ui.GeciciKlasor()));
        form.comboBoxModels.Items.Add(new Form1.ModelItem("recraft-v3-svg", "Recraft V3 SVG", "Recraft (SVG)"));
        form.comboBoxModels.SelectedIndex = form.comboBoxModels.Items.Count - 1;
        form.comboBoxSize.SelectedIndex = 0;
        form.model2x.Checked = form.modelTransparent.Checked = form.checkBox1.Checked = form.checkBox4.Checked = true;
        form.numericUpDown7.Value = 2;
        // The title contains file-name characters that are not allowed, and these are removed from
        // both the HTML and PNG names.
        satirlar(form, new[] { "Kedi\\: Bakım?", "Beslenme" });
        calistir(form);
        string html = File.ReadAllText(Path.Combine(klasor(form), "Kedi Bakım.html"));
        // Image 1 follows the first h2. Image 2 is appended at the end, because the reply has
        // fewer than two headings.
        Assert.Contains("<h2>Beslenme</h2>\n<img src=\"Kedi Bakım-1.png\" width=\"512\">", html);
        Assert.EndsWith("<img src=\"Kedi Bakım-2.png\" width=\"512\">", html);
        using Bitmap gorsel = new Bitmap(Path.Combine(klasor(form), "Kedi Bakım-2.png"));
        Assert.Equal(512, gorsel.Height);
        // The transparent option clears the corner pixel's colour, so its alpha is 0.
        Assert.Equal(0, gorsel.GetPixel(0, 0).A);
        form.Close();
    });

    [Fact]
    public void DurdurIlkMakaledenSonraBirDosyaBirakir() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.StandInAyarlari(Ui.GeciciKlasor()));
        satirlar(form, new[] { "Birinci" }, new[] { "İkinci" });
        form.button11.PerformClick();
        // The stop is sent while the first of two articles is being written.
        Assert.True(Ui.Bekle(() => form.statusText.Text.StartsWith("1 / 2")));
        form.label39_Click_1(form.label39, EventArgs.Empty);
        // This only waits five seconds, giving the second article time to start if the stop had
        // been ignored.
        Ui.Bekle(() => false, 5000);
        Assert.Equal("Durduruldu: 1 makale yazıldı.", form.statusText.Text);
        Assert.Single(Directory.GetFiles(klasor(form), "*.html"));
        Assert.Matches(@"^\d\d:\d\d:\d\d$", form.label6.Text);
        form.Close();
    });

    [Fact]
    public void EksikAyarlardaCagriYapilmaz() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.StandInAyarlari(Ui.GeciciKlasor()));
        string durum = form.statusText.Text;
        form.button11.PerformClick();
        satirlar(form, new[] { "Kedi" });
        form.textBox2.Text = "";
        form.button11.PerformClick();
        form.textBox1.Text = "";
        form.button11.PerformClick();
        // Each click fails on a different check, showing the order: titles, then folder, then key.
        Assert.Equal(new[] { "baslikYok", "kayitKlasoruYok", "apiAnahtariYok" }.Select(Form1.lang), Ui.Mesajlar);
        Assert.False(form.makaleci.Enabled || form.timer1.Enabled);
        Assert.Equal(durum, form.statusText.Text);
        form.Close();
    });

    [Fact]
    public void ReddedilenAnahtarCalismayiNedeniyleDurdurur() => Ui.Run(() =>
    {
        JObject ayarlar = Ui.StandInAyarlari(Ui.GeciciKlasor());
        ayarlar["textBox1"] = "yanlis-anahtar";
        Form1 form = sayfaAc(ayarlar);
        satirlar(form, new[] { "Kedi" });
        calistir(form);
        // The server's error message reaches the status line, and nothing is saved.
        Assert.Contains("Incorrect API key", form.statusText.Text);
        Assert.Empty(Directory.GetFiles(klasor(form)));
        form.statusText_Click(form.statusText, EventArgs.Empty);
        Assert.Contains(form.statusText.Text, Ui.Mesajlar);
        form.Close();
    });

    [Fact]
    public void PromptAyarlariYenidenBaslatmadaKalir() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.StandInAyarlari(Ui.GeciciKlasor()));
        form.checkBox1.Checked = form.checkBox4.Checked = true;
        form.numericUpDown2.Value = 350;
        form.numericUpDown3.Value = 4;
        form.numericUpDown7.Value = 3;
        form.textBox2.Text = "parti-1";
        form.Close();
        // Reopening from the saved settings file shows that each change was stored as soon as it
        // was made.
        form = Ui.Ac(JObject.Parse(File.ReadAllText(Ui.AyarDosyasi)));
        Assert.True(form.checkBox1.Checked && form.checkBox4.Checked);
        Assert.Equal(new[] { 350m, 4m, 3m }, new[] { form.numericUpDown2.Value, form.numericUpDown3.Value, form.numericUpDown7.Value });
        Assert.Equal("parti-1", form.textBox2.Text);
        Assert.Equal(Ui.ApiAnahtari, form.textBox1.Text);
        form.Close();
    });
}
