/*
 * Writes articles from the rows of the title grid by asking a chat model for each one and saving
 * the result, optionally with generated images placed after its h2 headings. The grid rows and
 * makaleListesi are kept index-aligned, and every edit removes from or clears both together. The
 * start button checks the settings and starts two timers: makaleci writes one pending row per
 * tick, and timer1 shows the elapsed time. Both timers stop only in bitir, which also re-enables
 * the start button. A stop request ends the run at once if no article is in progress, or after the
 * current one finishes.
 */
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using makaleAiBot.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Svg;

namespace makaleAiBot;

// Makale Üret sayfası
public partial class Form1
{
    /// <summary>
    /// Makale objects already written while this form is open. Because the set holds objects rather
    /// than row indexes, deleting or reordering rows does not make a written article pending again.
    /// </summary>
    private readonly HashSet<Makale> yazilanlar = new HashSet<Makale>();
    /// <summary>
    /// Articles written in the current run. It is reset only when a run starts.
    /// </summary>
    private int yazilanSayisi;
    /// <summary>
    /// Guards against overlapping articles, because makaleci keeps ticking while an await in the
    /// tick handler is still running.
    /// </summary>
    private bool makaleYaziliyor;
    private DateTime baslangic;

    /// <summary>
    /// Requests one image for the prompt plus the extra text in textBox7, and returns it as a
    /// Bitmap that the caller must dispose.
    /// </summary>
    private async Task<Bitmap> gorselUret(string istem)
    {
        var govde = new { model = (comboBoxModels.SelectedItem as ModelItem)?.Id ?? comboBoxModels.Text, prompt = (istem + " " + textBox7.Text).Trim(), n = 1, size = comboBoxSize.Text, response_format = "b64_json" };
        using HttpClient istemci = new CustomHttpClientFactory().CreateClient("");
        istemci.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", textBox1.Text.Trim());
        HttpResponseMessage yanit = await istemci.PostAsync(string.Format(apiAdresi, "v1", "images/generations"), new StringContent(JsonConvert.SerializeObject(govde), Encoding.UTF8, "application/json"));
        // The body is parsed before the status check so that a failed call can report the server's
        // own error message, falling back to the reason phrase.
        JObject json = JObject.Parse(await yanit.Content.ReadAsStringAsync());
        if (!yanit.IsSuccessStatusCode)
        {
            throw new HttpRequestException((string)json["error"]?["message"] ?? yanit.ReasonPhrase);
        }
        byte[] veri = Convert.FromBase64String((string)json["data"][0]["b64_json"]);
        string metin = Encoding.UTF8.GetString(veri).TrimStart();
        // Some models return SVG markup inside the base64 data, so text starting with an SVG or
        // XML header is rendered with the Svg library; anything else is read as raster image
        // bytes.
        Bitmap gorsel = metin.StartsWith("<svg") || metin.StartsWith("<?xml") ? SvgDocument.FromSvg<SvgDocument>(metin).Draw() : new Bitmap(new MemoryStream(veri));
        if (modelTransparent.Checked)
        {
            // Every pixel with the same colour as the top-left corner becomes transparent, so a
            // plain background is removed.
            gorsel.MakeTransparent(gorsel.GetPixel(0, 0));
        }
        if (model2x.Checked)
        {
            using Bitmap kucuk = gorsel;
            // The scaled copy doubles both sides, for example 256×256 becomes 512×512, and the
            // using disposes the original.
            gorsel = new Bitmap(kucuk, kucuk.Width * 2, kucuk.Height * 2);
        }
        return gorsel;
    }

    /// <summary>
    /// Copies each row's title cell into the list item at the same index. It needs at least one
    /// row, because the fallback current cell is row 0.
    /// </summary>
    private void onizle()
    {
        for (int i = 0; i < makaleListesi.Count; i++)
        {
            makaleListesi[i].Baslik = hucre(i, "Baslik");
        }
        dataGridView.CurrentCell ??= dataGridView.Rows[0].Cells[0];
        guncelleDataGridViewCell(0);
    }

    private void button23_Click_1(object sender, EventArgs e)
    {
        makaleListesi.Clear();
        dataGridView.Rows.Clear();
        // Calling button4_Click leaves a fresh row in place, since onizle reads row 0.
        button4_Click(button4, EventArgs.Empty);
        onizle();
    }

    private void button21_Click(object sender, EventArgs e)
    {
        int satir = dataGridView.CurrentRow?.Index ?? -1;
        if (satir < 0)
        {
            return;
        }
        // The same index is removed from both the list and the grid to keep them aligned.
        makaleListesi.RemoveAt(satir);
        dataGridView.Rows.RemoveAt(satir);
        if (dataGridView.Rows.Count == 0)
        {
            button4_Click(button4, EventArgs.Empty);
        }
        onizle();
    }

    private void checkBox1_CheckedChanged_1(object sender, EventArgs e) => ayarlariKaydet();
    private void numericUpDown2_ValueChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void numericUpDown2_Leave(object sender, EventArgs e) => ayarlariKaydet();
    private void numericUpDown3_ValueChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void numericUpDown3_Leave(object sender, EventArgs e) => ayarlariKaydet();
    private void checkBox4_CheckedChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void numericUpDown7_ValueChanged_1(object sender, EventArgs e) => ayarlariKaydet();
    private void textBox2_TextChanged(object sender, EventArgs e) => ayarlariKaydet();
    private void textBox2_Leave(object sender, EventArgs e) => ayarlariKaydet();

    /// <summary>
    /// The edited prompt is stored only in the selected template; with no template selected, the
    /// edit remains only in the box.
    /// </summary>
    private void richTextBox3_Leave(object sender, EventArgs e)
    {
        if (secilenSablon != null)
        {
            secilenSablon.PromptAnaMetin = richTextBox3.Text;
        }
    }

    private void button10_Click_1(object sender, EventArgs e)
    {
        try
        {
            // The folder path is quoted so that spaces survive. If the folder cannot be opened,
            // the error goes to the status line.
            Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? "xdg-open" : "explorer.exe", "\"" + Path.Combine(ArticleSaveDir, kayitKlasoru) + "\"");
        }
        catch (Exception ex)
        {
            durumYaz(ex.Message);
        }
    }

    /// <summary>
    /// Returns the trimmed cell text, or an empty string when the cell has no value.
    /// </summary>
    private string hucre(int satir, string sutun) => dataGridView.Rows[satir].Cells[sutun].Value?.ToString().Trim() ?? "";

    /// <summary>
    /// Pending rows are those with a title whose list item has not been written yet. This relies on
    /// grid and list indexes matching.
    /// </summary>
    private List<int> bekleyenSatirlar() => Enumerable.Range(0, dataGridView.Rows.Count)
        .Where(i => hucre(i, "Baslik") != "" && !yazilanlar.Contains(makaleListesi[i])).ToList();

    private void button11_Click(object sender, EventArgs e)
    {
        // Commits a cell that is still being edited, so that its title counts as pending.
        dataGridView.EndEdit();
        // The checks run in order: API key, then save folder, then pending titles. Only the first
        // failure is shown, and nothing is started.
        string uyari = textBox1.Text.Trim() == "" ? "apiAnahtariYok"
            : ArticleSaveDir == "" || kayitKlasoru == "" ? "kayitKlasoruYok"
            : bekleyenSatirlar().Count == 0 ? "baslikYok" : null;
        if (uyari != null)
        {
            MessageBox.Show(lang(uyari));
            return;
        }
        try
        {
            Directory.CreateDirectory(Path.Combine(ArticleSaveDir, kayitKlasoru));
        }
        catch (Exception ex)
        {
            durumYaz(lang("hata") + ": " + ex.Message);
            return;
        }
        yazilanSayisi = 0;
        baslangic = DateTime.Now;
        button11.Enabled = false;
        // The button stays disabled until bitir. makaleci drives the writing, and timer1 updates
        // the elapsed-time label.
        makaleci.Start();
        timer1.Start();
    }

    private async void makaleci_Tick(object sender, EventArgs e)
    {
        if (makaleYaziliyor)
        {
            return;
        }
        // Each tick takes the first pending row. When none are left, the run ends with the count
        // written.
        List<int> bekleyenler = bekleyenSatirlar();
        if (bekleyenler.Count == 0)
        {
            bitir(string.Format(lang("makaleBitti"), yazilanSayisi));
            return;
        }
        makaleYaziliyor = true;
        // The item is captured before the await, so the correct object is marked as written even
        // if rows change meanwhile.
        Makale makale = makaleListesi[bekleyenler[0]];
        try
        {
            await makaleYaz(bekleyenler[0], bekleyenler.Count);
            yazilanlar.Add(makale);
            yazilanSayisi++;
            // A stop pressed during the article only stopped makaleci, so the run is finished here
            // once the article is saved.
            if (!makaleci.Enabled)
            {
                bitir(string.Format(lang("durduruldu"), yazilanSayisi));
            }
        }
        catch (Exception ex)
        {
            // Any failure ends the whole run and shows the error text.
            bitir(lang("hata") + ": " + ex.Message);
        }
        finally
        {
            makaleYaziliyor = false;
        }
    }

    private async Task makaleYaz(int satir, int bekleyen)
    {
        string baslik = hucre(satir, "Baslik");
        // Empty subtitle cells are dropped, so the remaining subtitles are numbered in order.
        List<string> altBasliklar = Enumerable.Range(1, altBaslikSayisi).Select(i => hucre(satir, "AltBaslik" + i)).Where(a => a != "").ToList();
        // For example, with 0 written and 2 pending, the status reads "1 / 2 — title".
        durumYaz($"{yazilanSayisi + 1} / {yazilanSayisi + bekleyen} — {baslik}");
        string istem = (richTextBox3.Text.Trim() == "" ? lang("varsayilanPrompt") : richTextBox3.Text)
            .Replace("[BASLIK]", baslik)
            .Replace("[ALTBASLIKLAR]", secilenSablon?.altBaslikAktifmi ?? true ? string.Join("; ", altBasliklar) : "")
            .Replace("[DIL]", comboBox2.Text)
            .Replace("[KELIME]", numericUpDown2.Value.ToString())
            .Replace("[PARAGRAF]", numericUpDown3.Value.ToString());
        if (checkBox1.Checked)
        {
            istem += "\n" + lang("htmlIstegi");
        }
        string html = await sohbet(istem);
        if (!checkBox1.Checked)
        {
            // Plain-text replies are split on blank lines and each block is wrapped in p tags, so
            // "A\n\nB" becomes "<p>A</p>\n<p>B</p>".
            html = string.Join("\n", Regex.Split(html.Trim(), @"\r?\n\s*\r?\n").Select(p => "<p>" + p.Trim() + "</p>"));
        }
        // Image j uses the j-th subtitle as its prompt, or the title once the subtitles run out.
        // No images are made unless checkBox4 is checked.
        for (int j = 1; checkBox4.Checked && j <= numericUpDown7.Value; j++)
        {
            using Bitmap gorsel = await gorselUret(j <= altBasliklar.Count ? altBasliklar[j - 1] : baslik);
            // Characters that are not allowed in file names are removed, so the title "Kedi\:
            // Bakım?" gives "Kedi Bakım-1.png".
            string ad = Regex.Replace(baslik + "-" + j + ".png", @"[\\/:*?""<>|]", "");
            gorsel.Save(Path.Combine(ArticleSaveDir, kayitKlasoru, ad), ImageFormat.Png);
            html = gorselEkle(html, j, $"<img src=\"{ad}\" width=\"{gorsel.Width}\">");
        }
        SaveFinalContentToExcel(baslik, html);
    }

    /// <summary>
    /// Inserts the tag right after the j-th closing h2 tag, with 5 being the length of
    /// "&lt;/h2&gt;". If there are fewer than j headings, the tag is appended at the end. For
    /// example, with a single heading, image 2 goes to the end.
    /// </summary>
    private static string gorselEkle(string html, int j, string etiket)
    {
        int konum = -1;
        for (int s = 0; s < j; s++)
        {
            konum = html.IndexOf("</h2>", konum + 1, StringComparison.OrdinalIgnoreCase);
            if (konum < 0)
            {
                return html + "\n" + etiket;
            }
        }
        return html.Insert(konum + 5, "\n" + etiket);
    }

    private void bitir(string durum)
    {
        makaleci.Stop();
        timer1.Stop();
        button11.Enabled = true;
        durumYaz(durum);
    }

    private void durumYaz(string durum) => statusText.Text = durum;

    /// <summary>
    /// Shows the time elapsed since the run started, as hh:mm:ss.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e) => label6.Text = (DateTime.Now - baslangic).ToString(@"hh\:mm\:ss");

    /// <summary>
    /// Stopping makaleci prevents new articles from starting. If none is in progress and the run is
    /// active, the run ends here; otherwise makaleci_Tick ends it after the current article.
    /// </summary>
    internal void label39_Click_1(object sender, EventArgs e)
    {
        makaleci.Stop();
        if (!makaleYaziliyor && timer1.Enabled)
        {
            bitir(string.Format(lang("durduruldu"), yazilanSayisi));
        }
    }

    /// <summary>
    /// Shows the whole status text in a dialog.
    /// </summary>
    internal void statusText_Click(object sender, EventArgs e) => MessageBox.Show(statusText.Text);
}
