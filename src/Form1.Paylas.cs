/*
 * Publishes generated HTML articles to sites through their wp-json/wp/v2 REST API with Basic
 * authentication. Sites are kept in siteler, and categories are fetched per site. The articles are
 * the .html files in the folder chosen in comboBox4. button1 fixes the site and category and
 * starts timer2, and each tick publishes one file through makalePaylas: images the HTML references
 * are uploaded to the media endpoint, their src attributes are rewritten, and the post is created
 * with a scheduled date.
 */
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;

namespace makaleAiBot;

// Paylaş sayfası
public partial class Form1
{
    /// <summary>
    /// Set while a tick's publish is awaiting; timer2 keeps ticking, so later ticks return early
    /// instead of starting a second publish.
    /// </summary>
    private bool paylasiliyor;
    /// <summary>
    /// Counters for the current run; hatali is also the index of the next file in listBox3, because
    /// published files are removed while failed ones stay at the front.
    /// </summary>
    private int basarili, hatali;
    private string sonHata;
    private WebsiteInfo paylasimSitesi;
    private int paylasimKategorisi;

    /// <summary>
    /// Rows are built from siteler in order, so a listBox2 index is also a siteler index.
    /// </summary>
    private void siteleriListele()
    {
        listBox2.Items.Clear();
        listBox2.Items.AddRange(siteler.Select(s => s.Url + " (" + s.Username + ")").ToArray());
    }

    private void klasorleriListele()
    {
        object secili = comboBox4.SelectedItem;
        comboBox4.Items.Clear();
        if (Directory.Exists(ArticleSaveDir))
        {
            comboBox4.Items.AddRange(Directory.GetDirectories(ArticleSaveDir).Select(Path.GetFileName).OrderBy(a => a).ToArray());
        }
        comboBox4.SelectedItem = secili;
    }

    /// <summary>
    /// Rebuilding comboBox4 can change its selection, whose handler rebuilds listBox3, the list
    /// timer2_Tick indexes into; so the folders are not refreshed while publishing runs.
    /// </summary>
    private void button16_Click_2(object sender, EventArgs e)
    {
        sayfaGoster(uretilenMakaleler);
        if (!timer2.Enabled)
        {
            klasorleriListele();
        }
    }

    /// <summary>
    /// Adds a site, or updates the one with the same address; trailing slashes are trimmed first,
    /// so an address with and without one counts as the same site.
    /// </summary>
    private void button6_Click_1(object sender, EventArgs e)
    {
        string adres = textBox3.Text.Trim().TrimEnd('/');
        if (adres == "" || textBox4.Text.Trim() == "" || textBox5.Text.Trim() == "")
        {
            MessageBox.Show(lang("siteEksik"));
            return;
        }
        // Any address starting with "http" passes, which covers both http and https.
        if (!adres.StartsWith("http", StringComparison.OrdinalIgnoreCase))
        {
            MessageBox.Show(lang("siteAdresiHatali"));
            return;
        }
        WebsiteInfo site = siteler.FirstOrDefault(s => s.Url == adres);
        if (site == null)
        {
            site = new WebsiteInfo { Url = adres };
            siteler.Add(site);
        }
        site.Username = textBox4.Text.Trim();
        site.Password = textBox5.Text.Trim();
        ayarlariKaydet();
        siteleriListele();
        listBox2.SelectedIndex = siteler.IndexOf(site);
    }

    private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (listBox2.SelectedIndex < 0)
        {
            return;
        }
        WebsiteInfo site = siteler[listBox2.SelectedIndex];
        textBox3.Text = site.Url;
        textBox4.Text = site.Username;
        textBox5.Text = site.Password;
    }

    private void listBox2_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            seciliSiteyiSil();
        }
    }

    private void pictureBox3_Click(object sender, EventArgs e) => seciliSiteyiSil();

    private void seciliSiteyiSil()
    {
        if (listBox2.SelectedIndex < 0)
        {
            return;
        }
        siteler.RemoveAt(listBox2.SelectedIndex);
        ayarlariKaydet();
        siteleriListele();
    }

    private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
    {
        listBox3.Items.Clear();
        if (comboBox4.SelectedItem != null)
        {
            listBox3.Items.AddRange(Directory.GetFiles(Path.Combine(ArticleSaveDir, (string)comboBox4.SelectedItem), "*.html").Select(Path.GetFileName).OrderBy(a => a).ToArray());
        }
    }

    /// <summary>
    /// Sends one request to site.Url + "/wp-json/wp/v2/" + yol, as a GET without content and a POST
    /// with it. A failing status throws with the "message" field when the body looks like JSON, or
    /// with something like "401 Unauthorized" otherwise. A success returns the parsed body.
    /// </summary>
    private static async Task<JToken> wpIstek(WebsiteInfo site, string yol, HttpContent icerik = null)
    {
        using (HttpClient istemci = new CustomHttpClientFactory(60).CreateClient(null))
        {
            istemci.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(site.Username + ":" + site.Password)));
            string adres = site.Url + "/wp-json/wp/v2/" + yol;
            HttpResponseMessage yanit = icerik == null ? await istemci.GetAsync(adres) : await istemci.PostAsync(adres, icerik);
            string metin = await yanit.Content.ReadAsStringAsync();
            if (!yanit.IsSuccessStatusCode)
            {
                throw new Exception(metin.TrimStart().StartsWith("{") ? (string)JObject.Parse(metin)["message"] : (int)yanit.StatusCode + " " + yanit.ReasonPhrase);
            }
            return JToken.Parse(metin);
        }
    }

    private async void button12_Click_1(object sender, EventArgs e)
    {
        if (listBox2.SelectedIndex < 0)
        {
            MessageBox.Show(lang("siteSecin"));
            return;
        }
        button12.Enabled = false;
        try
        {
            // Fetches at most 100 categories in one page, with context=edit.
            JToken kategoriler = await wpIstek(siteler[listBox2.SelectedIndex], "categories?per_page=100&context=edit");
            comboBox3.DisplayMember = "Value";
            comboBox3.Items.Clear();
            foreach (JToken kategori in kategoriler)
            {
                // Stored as id/name pairs: DisplayMember "Value" shows the name, while Key carries
                // the id used for the post.
                comboBox3.Items.Add(new KeyValuePair<int, string>((int)kategori["id"], (string)kategori["name"]));
            }
            if (comboBox3.Items.Count > 0)
            {
                comboBox3.SelectedIndex = 0;
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(lang("kategoriHatasi") + ex.GetBaseException().Message);
        }
        button12.Enabled = true;
    }

    private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
    {
    }

    private void button1_Click_1(object sender, EventArgs e)
    {
        // Only the first missing item is reported, in the order site, category, then files.
        string eksik = listBox2.SelectedIndex < 0 ? "siteSecin" : comboBox3.SelectedItem == null ? "kategoriSecin" : listBox3.Items.Count == 0 ? "makaleYok" : null;
        if (eksik != null)
        {
            MessageBox.Show(lang(eksik));
            return;
        }
        // Site and category are fixed for the whole run; later changes to listBox2 or comboBox3 do
        // not affect it.
        paylasimSitesi = siteler[listBox2.SelectedIndex];
        paylasimKategorisi = ((KeyValuePair<int, string>)comboBox3.SelectedItem).Key;
        basarili = hatali = 0;
        sayaclariYaz();
        button1.Enabled = false;
        timer2.Start();
    }

    private void sayaclariYaz()
    {
        label40.Text = string.Format(lang("basarili"), basarili);
        label41.Text = string.Format(lang("hatali"), hatali);
    }

    /// <summary>
    /// Stops once every remaining file has failed once. Example with files a, b and c where b
    /// fails: a is published and removed; b fails and hatali becomes 1; c, now at index 1, is
    /// published; on the next tick 1 &gt;= 1 stops the timer. Failed files stay listed, and the
    /// last error is shown as label41's tooltip.
    /// </summary>
    private async void timer2_Tick(object sender, EventArgs e)
    {
        if (paylasiliyor)
        {
            return;
        }
        if (hatali >= listBox3.Items.Count)
        {
            timer2.Stop();
            button1.Enabled = true;
            return;
        }
        paylasiliyor = true;
        string dosya = (string)listBox3.Items[hatali];
        try
        {
            // basarili is passed as the position in the schedule, so failed files do not use up
            // time slots.
            await makalePaylas(Path.Combine(ArticleSaveDir, (string)comboBox4.SelectedItem, dosya), basarili);
            listBox3.Items.Remove(dosya);
            basarili++;
        }
        catch (Exception ex)
        {
            hatali++;
            sonHata = dosya + ": " + ex.GetBaseException().Message;
            toolTip1.SetToolTip(label41, sonHata);
        }
        sayaclariYaz();
        paylasiliyor = false;
    }

    /// <summary>
    /// Publishes one HTML file, with the post title taken from its file name.
    /// </summary>
    private async Task makalePaylas(string yol, int sira)
    {
        string html = File.ReadAllText(yol);
        int oneCikan = 0;
        // Each distinct src is handled once; paths are resolved against the article's folder, and
        // a src with no file there is left as it is.
        foreach (string src in Regex.Matches(html, "<img[^>]*?src=\"([^\"]+)\"", RegexOptions.IgnoreCase).Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList())
        {
            string gorsel = Path.Combine(Path.GetDirectoryName(yol), src);
            if (!File.Exists(gorsel))
            {
                continue;
            }
            ByteArrayContent icerik = new ByteArrayContent(File.ReadAllBytes(gorsel));
            // The media type comes from the extension, with jpg mapped to jpeg, so ".JPG" gives
            // image/jpeg.
            icerik.Headers.ContentType = new MediaTypeHeaderValue("image/" + Path.GetExtension(gorsel).TrimStart('.').ToLower().Replace("jpg", "jpeg"));
            // The upload name is reduced to ASCII: dotless ı becomes i, FormD splits accented
            // letters into a base letter plus a mark, and the marks are dropped, so "çiçek.png" is
            // sent as "cicek.png".
            icerik.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = "\"" + new string(Path.GetFileName(gorsel).Replace('ı', 'i').Normalize(NormalizationForm.FormD).Where(c => c < 128).ToArray()) + "\"" };
            JToken medya = await wpIstek(paylasimSitesi, "media", icerik);
            html = html.Replace("src=\"" + src + "\"", "src=\"" + medya["source_url"] + "\"");
            // With checkBox3 set, the first uploaded image becomes the featured image; 0 means
            // none.
            if (oneCikan == 0 && checkBox3.Checked)
            {
                oneCikan = (int)medya["id"];
            }
        }
        int gunluk = (int)numericUpDown6.Value;
        // numericUpDown6 is posts per day and numericUpDown5 the hours between them. With 3 per
        // day, 2 hours and sira 4: 4 / 3 adds 1 day, and 4 % 3 = 1 slot adds 2 hours.
        DateTime tarih = dateTimePicker1.Value.AddDays(sira / gunluk).AddHours(sira % gunluk * (int)numericUpDown5.Value);
        // The status is draft when taslakCheck is checked, otherwise future for a date after now
        // and publish for the rest; the "s" format writes the local time without an offset.
        JObject yazi = new JObject
        {
            ["title"] = Path.GetFileNameWithoutExtension(yol),
            ["content"] = html,
            ["status"] = taslakCheck.Checked ? "draft" : tarih > DateTime.Now ? "future" : "publish",
            ["date"] = tarih.ToString("s"),
            ["categories"] = new JArray(paylasimKategorisi),
            ["comment_status"] = checkBox2.Checked ? "open" : "closed",
            ["featured_media"] = oneCikan
        };
        await wpIstek(paylasimSitesi, "posts", new StringContent(yazi.ToString(), Encoding.UTF8, "application/json"));
    }
}
