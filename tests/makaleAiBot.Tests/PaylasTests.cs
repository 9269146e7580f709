/*
 * Drives Form1's site management and publishing end to end against a WordPress server whose
 * address and credentials come from the WP_URL, WP_USER and WP_PASS environment variables. Each
 * test runs on the shared UI thread through Ui.Run and opens the form with fresh settings via
 * sayfaAc. It then adds sites with siteEkle, clicks buttons, and checks list contents, labels and
 * the messages Ui collected. The publishing tests build a folder of two HTML articles with
 * partiAc. Afterwards they read the created posts back over the REST API with yazilar, matched by
 * a random key in each title.
 */
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace makaleAiBot.Tests;

public class PaylasTests
{
    /// <summary>
    /// Read once when the type is initialised and used both as form input and for the direct REST
    /// calls in yazilar.
    /// </summary>
    private static readonly string wpUrl = Environment.GetEnvironmentVariable("WP_URL"), wpUser = Environment.GetEnvironmentVariable("WP_USER"), wpPass = Environment.GetEnvironmentVariable("WP_PASS");

    private static Form1 sayfaAc(string klasor)
    {
        Form1 form = Ui.Ac(Ui.StandInAyarlari(klasor));
        form.button16.PerformClick();
        return form;
    }

    private static void siteEkle(Form1 form, string adres, string kullanici, string parola)
    {
        form.textBox3.Text = adres;
        form.textBox4.Text = kullanici;
        form.textBox5.Text = parola;
        form.button6.PerformClick();
    }

    /// <summary>
    /// Calls a protected Control method such as OnKeyDown or OnClick by reflection to simulate user
    /// input; a name that is not a non-public instance method on Control makes GetMethod return
    /// null and Invoke throw.
    /// </summary>
    private static void olay(Control kontrol, string ad, EventArgs e) =>
        typeof(Control).GetMethod(ad, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(kontrol, new object[] { e });

    private static Form1 partiAc(string anahtar)
    {
        string klasor = Ui.GeciciKlasor(), parti = Path.Combine(klasor, "parti");
        Directory.CreateDirectory(parti);
        // The image name contains non-ASCII letters and a space, and article A links to it by that
        // exact name.
        File.WriteAllBytes(Path.Combine(parti, "görsel ı.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
        // Article A embeds the existing image and article B one that does not exist; the random
        // key in both names lets yazilar find exactly these posts.
        File.WriteAllText(Path.Combine(parti, "Makale A " + anahtar + ".html"), "<h1>A</h1><p>Bir.</p><img src=\"görsel ı.png\" width=\"100\">");
        File.WriteAllText(Path.Combine(parti, "Makale B " + anahtar + ".html"), "<h1>B</h1><p>İki.</p><img src=\"yok.png\">");
        Form1 form = sayfaAc(klasor);
        form.comboBox4.SelectedItem = "parti";
        siteEkle(form, wpUrl, wpUser, wpPass);
        kategorileriGetir(form);
        return form;
    }

    private static void kategorileriGetir(Form1 form)
    {
        // button12 is disabled while categories load, so waiting for it to be enabled again
        // (Bekle's 30-second default) means the list or the error has arrived.
        form.button12.PerformClick();
        Assert.True(Ui.Bekle(() => form.button12.Enabled));
    }

    private static void paylas(Form1 form)
    {
        form.button1.PerformClick();
        // Done only when button1 is enabled again and timer2 has stopped, with 60 seconds allowed
        // for both articles and the image upload.
        Assert.True(Ui.Bekle(() => form.button1.Enabled && !form.timer2.Enabled, 60000));
    }

    /// <summary>
    /// Runs the request on a pool task and blocks on Result, so the awaits do not resume on the UI
    /// thread that is blocked here.
    /// </summary>
    private static JArray yazilar(string anahtar, string durum) => Task.Run(async () =>
    {
        using (HttpClient istemci = new HttpClient())
        {
            istemci.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(wpUser + ":" + wpPass)));
            // context=edit returns raw content and comment_status and needs the Basic credentials;
            // searching by the key limits results to this run, and ordering by title puts Makale A
            // first, which the index checks rely on.
            return JArray.Parse(await istemci.GetStringAsync(wpUrl + "/wp-json/wp/v2/posts?orderby=title&order=asc&context=edit&status=" + durum + "&search=" + anahtar));
        }
    }).Result;

    [Fact]
    public void SiteEklenirGuncellenirSilinirVeSaklanir() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.GeciciKlasor());
        siteEkle(form, "http://a.example/", "ali", "p1");
        siteEkle(form, "https://b.example", "veli", "p2");
        siteEkle(form, "https://c.example", "can", "p4");
        // Surrounding spaces and a trailing slash are ignored, so this replaces the first site's
        // user and password instead of adding a fourth entry.
        siteEkle(form, " http://a.example ", "ayse", "p3");
        Assert.Equal(new[] { "http://a.example (ayse)", "https://b.example (veli)", "https://c.example (can)" }, form.listBox2.Items.Cast<string>());
        form.listBox2.SelectedIndex = 1;
        // Delete removes b.example; index 1 then points at c.example, which the pictureBox3 click
        // removes.
        olay(form.listBox2, "OnKeyDown", new KeyEventArgs(Keys.Delete));
        form.listBox2.SelectedIndex = 1;
        olay(form.pictureBox3, "OnClick", EventArgs.Empty);
        form.Close();
        // Reopens from the settings file the closed form wrote, proving the removals and the
        // updated credentials were saved.
        form = Ui.Ac(JObject.Parse(File.ReadAllText(Ui.AyarDosyasi)));
        Assert.Equal(new[] { "http://a.example (ayse)" }, form.listBox2.Items.Cast<string>());
        form.listBox2.SelectedIndex = 0;
        Assert.Equal(new[] { "http://a.example", "ayse", "p3" }, new[] { form.textBox3.Text, form.textBox4.Text, form.textBox5.Text });
        form.Close();
    });

    [Fact]
    public void EksikVeHataliGirdilerMesajVerir() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.GeciciKlasor());
        siteEkle(form, "http://a.example", "", "p1");
        siteEkle(form, "ftp://a.example", "ali", "p1");
        form.button12.PerformClick();
        form.button1.PerformClick();
        Assert.Empty(form.listBox2.Items);
        // No site was added, so both the category and publish buttons report siteSecin after the
        // two input errors.
        Assert.Equal(new[] { Form1.lang("siteEksik"), Form1.lang("siteAdresiHatali"), Form1.lang("siteSecin"), Form1.lang("siteSecin") }, Ui.Mesajlar);
        form.Close();
    });

    [Fact]
    public void KategorilerGetirilirHataliParolaBildirilir() => Ui.Run(() =>
    {
        Form1 form = sayfaAc(Ui.GeciciKlasor());
        siteEkle(form, wpUrl, wpUser, wpPass);
        kategorileriGetir(form);
        Assert.Subset(new HashSet<string>(form.comboBox3.Items.Cast<object>().Select(form.comboBox3.GetItemText)), new HashSet<string> { "Teknoloji", "Sağlık" });
        // The wrong password replaces the stored entry, so the next fetch fails and the server's
        // text follows the kategoriHatasi prefix.
        siteEkle(form, wpUrl, wpUser, "yanlis parola");
        kategorileriGetir(form);
        Assert.Equal(Form1.lang("kategoriHatasi") + "Sorry, you are not allowed to edit terms in this taxonomy.", Assert.Single(Ui.Mesajlar));
        form.Close();
    });

    [Fact]
    public void MakalelerTaslakVeZamanliPaylasilir() => Ui.Run(() =>
    {
        string anahtar = Guid.NewGuid().ToString("N");
        Form1 form = partiAc(anahtar);
        KeyValuePair<int, string> saglik = form.comboBox3.Items.Cast<KeyValuePair<int, string>>().First(k => k.Value == "Sağlık");
        form.comboBox3.SelectedItem = saglik;
        form.taslakCheck.Checked = true;
        form.checkBox2.Checked = true;
        form.dateTimePicker1.Value = new DateTime(2031, 1, 1, 10, 0, 0);
        paylas(form);
        Assert.Equal(new[] { "Başarılı: 2", "Hatalı: 0" }, new[] { form.label40.Text, form.label41.Text });
        // Empty because nothing failed; failed articles are listed here, as the wrong-password
        // test shows.
        Assert.Empty(form.listBox3.Items);

        form.button16.PerformClick();
        form.taslakCheck.Checked = false;
        form.checkBox2.Checked = false;
        form.numericUpDown6.Value = 2;
        form.numericUpDown5.Value = 3;
        form.dateTimePicker1.Value = new DateTime(2032, 3, 4, 8, 30, 0);
        paylas(form);
        form.Close();

        // Drafts and scheduled posts are fetched separately, each ordered A then B, so the
        // concatenation matches the asserted order.
        JArray taslaklar = yazilar(anahtar, "draft"), zamanlilar = yazilar(anahtar, "future");
        // The first run gives drafts at 10:00 on two consecutive days with comments open; the
        // second gives scheduled posts at 08:30 and three hours later with comments closed.
        Assert.Equal(new[] { "2031-01-01T10:00:00 open", "2031-01-02T10:00:00 open", "2032-03-04T08:30:00 closed", "2032-03-04T11:30:00 closed" },
            taslaklar.Concat(zamanlilar).Select(y => ((DateTime)y["date"]).ToString("s") + " " + y["comment_status"]));
        Assert.All(taslaklar.Concat(zamanlilar), y => Assert.Equal(saglik.Key, (int)y["categories"].Single()));
        foreach (JArray liste in new[] { taslaklar, zamanlilar })
        {
            // In both runs A gets featured media and an src rewritten to the uploads folder, while
            // B, whose image is missing, gets none and keeps its src.
            Assert.NotEqual(0, (int)liste[0]["featured_media"]);
            Assert.Contains("src=\"" + wpUrl + "/wp-content/uploads/", (string)liste[0]["content"]["raw"]);
            Assert.Equal(0, (int)liste[1]["featured_media"]);
            Assert.Contains("src=\"yok.png\"", (string)liste[1]["content"]["raw"]);
        }
    });

    [Fact]
    public void HataliParolaylaPaylasimHataliSayilir() => Ui.Run(() =>
    {
        Form1 form = partiAc(Guid.NewGuid().ToString("N"));
        // Categories were fetched with the right password, so only creating the posts fails.
        siteEkle(form, wpUrl, wpUser, "yanlis parola");
        paylas(form);
        Assert.Equal(new object[] { "Başarılı: 0", "Hatalı: 2", 2 }, new object[] { form.label40.Text, form.label41.Text, form.listBox3.Items.Count });
        // The tooltip on the failure count carries the server's error text.
        Assert.Contains("Sorry, you are not allowed to create posts as this user.", form.toolTip1.GetToolTip(form.label41));
        form.Close();
    });
}
