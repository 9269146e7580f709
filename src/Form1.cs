/*
 * Builds the main window of an article-generation tool that writes titles and articles through an
 * OpenAI-compatible chat API and keeps its settings in a JSON file. Loading runs in a fixed order:
 * the constructor builds the article grid, then Form1_Load sets default folders, restores saved
 * control values and shows the title page. Settings are written from and read back into a fixed
 * list of controls, keyed by each control's Name. A loading flag blocks saves until restoring has
 * finished. Side-menu buttons switch between four page panels and three toggling submenus, and
 * labels and buttons show help texts and tooltips looked up by control name.
 */
using makaleAiBot.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OpenAI_API;
using OpenAI_API.Chat;
using OpenAI_API.Images;
using OpenAI_API.Models;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Net.NetworkInformation;

namespace makaleAiBot;

public partial class Form1 : Form
{
    private IContainer components = null;
    internal GroupBox groupBox3, groupBox4, groupBox1, groupBox6, groupBox8, groupBox7, groupBox5, groupBox2;
    internal Label label34, label36, label35, label22, label5, label1, label41, label40, label25, label26, label28, label27, label24, label23, label38, label32, label7, label10, modelMaaliyet, label11, label3, label37, label45, label4, label46, label21, label2, label30, label29, label17, label16, label42, label14, label44, label43, label6, statusText, label39, label8, label31, label9, label33, label18, label15, label12, label20, label19, label13;
    internal PictureBox pictureBox3, pictureBox1, pictureBox2;
    internal TextBox textBox5, textBox4, textBox3, textBox1, textBox7, textBox2, textBox8;
    internal ListBox listBox2, listBox3, listBox4, listBox1;
    internal Button button6, button12, button1, button14, button22, button7, btnHelp, btnEqualizer, button8, btnPlaylist, button25, btnGorsel, button16, btnExit, button3, button4, button2, btnMedia, button9, button19, button17, button20, button18, button5, button24, button11, button10, button21, button23, button13, button15;
    internal NumericUpDown numericUpDown6, numericUpDown5, numericUpDown1, numericUpDown2, numericUpDown3, numericUpDown7, numericUpDown4;
    internal CheckBox checkBox3, checkBox2, taslakCheck, modelTransparent, model2x, checkBox1, checkBox4;
    internal DateTimePicker dateTimePicker1;
    internal ComboBox comboBox4, comboBox3, comboBox1, comboBoxSize, comboBoxModels, comboBox5, comboBox6, comboBox2;
    internal TableLayoutPanel tableLayoutPanel22, modelSettingsPanel, tableLayoutPanel21, tableLayoutPanel2, tableLayoutPanel1, tableLayoutPanel10, tableLayoutPanel16, tableLayoutPanel19, donguListTitle, tableLayoutPanel13, tableLayoutPanel14, donguDosyaSec, tableLayoutPanel9, tableLayoutPanel11, tableLayoutPanel17, tableLayoutPanel24, tableLayoutPanel12, tableLayoutPanel7, tableLayoutPanel8, tableLayoutPanel23, tableLayoutPanel15, tableLayoutPanel18, tableLayoutPanel20, tableLayoutPanel3, tableLayoutPanel4, tableLayoutPanel6, tableLayoutPanel5;
    internal Panel panelSideMenu, panelPlaylistSubMenu, gorselSubMenu, panelMediaSubMenu, panelLogo, baslikUret, panel9, panel8, makaleUret, panel4, panel11, makaleAyarPanel, panel1, panel3, uretilenMakaleler, panel5, ayarlar, panel7, panel2, panel6, panel10;
    internal RichTextBox richTextBox1, richTextBox3, richTextBox2;
    internal RadioButton radioButton1, radioButton2;
    internal Timer timer1, timer2, makaleci;
    internal ToolTip toolTip1;
    internal DataGridView dataGridView;

    /// <summary>
    /// Articles queued for writing, shared by the title, article and sharing pages of this form.
    /// </summary>
    private List<Makale> makaleListesi = new List<Makale>();
    /// <summary>
    /// Both folder properties re-read and trim their text box on every access, so edits take effect
    /// on the next use without any save step.
    /// </summary>
    private string ArticleSaveDir => textBox8.Text.Trim();
    private string kayitKlasoru => textBox2.Text.Trim();

    /// <summary>
    /// Gizli ayar: OpenAI uyumlu API'nin adres biçimi ({0} sürüm, {1} uç nokta); varsayılanı kütüphanenin kendi adresi.
    /// </summary>
    private string apiAdresi = "https://api.openai.com/{0}/{1}";
    /// <summary>
    /// Saved WordPress sites; ayarlariKaydet serializes the whole list into the settings file and
    /// ayarlariYukle replaces it from there.
    /// </summary>
    private List<WebsiteInfo> siteler = new List<WebsiteInfo>();
    /// <summary>
    /// Starts true so that ayarlariKaydet writes nothing while ayarlariYukle is still filling
    /// controls; only the finally block of ayarlariYukle clears it.
    /// </summary>
    private bool ayarlarYukleniyor = true;

    /// <summary>
    /// User-facing texts keyed by name, read through lang; keys with the "yardim_" and "ipucu_"
    /// prefixes are matched to control names by yardimGoster and ipucuGoster.
    /// </summary>
    private static readonly Dictionary<string, string> dil = new Dictionary<string, string>
    {
        ["soru"] = "Soru",
        ["hata"] = "Hata",
        ["excelBaskaIslem"] = "table.xlsx başka bir program tarafından kullanılıyor. Dosyayı kapatıp Tamam'a basın.",
        ["tekrarBasarisiz"] = "Excel dosyası yine kaydedilemedi; bu makalenin satırı tabloya eklenmedi.",
        ["baslik"] = "Başlık",
        ["altBaslik"] = "Alt Başlık",
        ["hazir"] = "Hazır",
        ["apiAnahtariYok"] = "Önce Ayarlar sayfasında API anahtarınızı girin.",
        ["yardim"] = "Kullanım adımları:\n1. Ayarlar: API anahtarınızı girip doğrulayın, kayıt klasörünü ve dili seçin.\n2. Başlık Üret: anahtar kelimelerden başlık üretin ve \"Makale Listesine Aktar\" ile makale listesine gönderin.\n3. Makale Üret: alt başlıkları düzenleyin, \"Makaleleri Üret\" ile makaleleri HTML ve table.xlsx olarak kaydedin.\n4. Paylaş: WordPress sitenizi kaydedin, klasörü ve kategoriyi seçip makaleleri paylaşın.",
        ["yardim_label3"] = "Her satıra bir anahtar kelime yazın. Boş satırlar atlanır.",
        ["yardim_label14"] = "Makale isteğinin metni. [BASLIK], [ALTBASLIKLAR], [DIL], [KELIME] ve [PARAGRAF] yer tutucuları makaleye göre doldurulur.",
        ["yardim_label45"] = "Her anahtar kelime için üretilecek başlık sayısı.",
        ["yardim_label46"] = "Her satırında bir anahtar kelime olan bir .txt dosyası seçin.",
        ["yardim_label42"] = "Şablondaki yer tutucular: [BASLIK], [ALTBASLIKLAR], [DIL], [KELIME], [PARAGRAF]. Şablonu Ayarlar sayfasında kaydedebilirsiniz.",
        ["yardim_label34"] = "WordPress sitenizin adresi, http:// veya https:// ile (ör. https://ornek.com).",
        ["yardim_label35"] = "WordPress kullanıcı adınız.",
        ["yardim_label36"] = "WordPress > Kullanıcılar > Profil > Uygulama Şifreleri bölümünde oluşturduğunuz şifre (giriş şifreniz değil).",
        ["yardim_label27"] = "Seçili klasördeki makaleler sırayla paylaşılır. Yayın tarihi ilk tarihten başlar; günde belirtilen sayıda makale, belirtilen saat aralığıyla planlanır.",
        ["yardim_label32"] = "API anahtarınızı OpenAI hesabınızın API Keys sayfasından alabilirsiniz.",
        ["yardim_label38"] = "Model: başlık ve makale yazan sohbet modeli. Listede olmayan bir modelin adını da yazabilirsiniz.",
        ["yardim_label11"] = "Görsel modeli, boyutu ve her görsel isteğine eklenecek kelimeler. Test Görseli bu ayarlarla bir görsel üretir.",
        ["yardim_label12"] = "Makalelerin kaydedileceği ana klasör. Her üretim, bu klasörün altında Makale Üret sayfasında yazılan klasöre kaydedilir.",
        ["ipucu_button1"] = "Listedeki makaleleri seçili siteye sırayla gönderir.",
        ["ipucu_button9"] = "Her anahtar kelime için başlık üretir.",
        ["ipucu_button11"] = "Listedeki başlıklı makaleleri sırayla yazar ve kaydeder.",
        ["ipucu_button14"] = "API anahtarını denetler ve modelleri listeler.",
        // Başlık Üret
        ["baslikIstemi"] = "{2} adet özgün makale başlığı yaz: \"{0}\" anahtar kelimesi için, {1} dilinde. Her satıra yalnızca bir başlık yaz, numara ve açıklama ekleme.",
        ["anahtarKelimeYok"] = "Başlık üretmek için en az bir anahtar kelime girin ya da bir dosya seçin.",
        ["baslikSayisiSifir"] = "Kelime başına başlık sayısı en az 1 olmalı.",
        ["basliklarUretildi"] = "{0} başlık üretildi.",
        ["uretilenBasliklar"] = "Üretilen başlıklar ({0})",
        ["metinDosyasi"] = "Metin dosyası (*.txt)|*.txt",
        ["basliklarDosyaAdi"] = "basliklar.txt",
        // Makale Üret
        ["kayitKlasoruYok"] = "Ayarlar sayfasında kayıt klasörünü seçin ve bu üretim için bir klasör adı yazın.",
        ["baslikYok"] = "Makale listesinde başlığı olan ve henüz yazılmamış bir satır yok.",
        ["makaleBitti"] = "Bitti: {0} makale yazıldı.",
        ["durduruldu"] = "Durduruldu: {0} makale yazıldı.",
        ["varsayilanPrompt"] = "[DIL] dilinde, aşağıdaki başlık ve alt başlıklarla özgün bir makale yaz.\nBaşlık: [BASLIK]\nAlt başlıklar: [ALTBASLIKLAR]\nHer alt başlık için [PARAGRAF] paragraf, alt başlık başına yaklaşık [KELIME] kelime yaz.",
        ["htmlIstegi"] = "HTML biçiminde yaz: alt başlıklar <h2>, paragraflar <p> etiketiyle; <html>, <body> ve kod bloğu kullanma.",
        // Paylaş
        ["siteEksik"] = "Site adresi, kullanıcı adı ve uygulama şifresini girin.",
        ["siteAdresiHatali"] = "Site adresi http:// veya https:// ile başlamalı.",
        ["siteSecin"] = "Önce kayıtlı sitelerden birini seçin.",
        ["kategoriSecin"] = "Önce kategorileri getirip birini seçin.",
        ["makaleYok"] = "Paylaşılacak makale yok. Makalelerin bulunduğu klasörü seçin.",
        ["kategoriHatasi"] = "Kategoriler alınamadı: ",
        ["basarili"] = "Başarılı: {0}",
        ["hatali"] = "Hatalı: {0}",
        // Ayarlar
        ["anahtarGirin"] = "Doğrulamak için bir API anahtarı girin.",
        ["anahtarGecerli"] = "API anahtarı geçerli: {0} model listelendi.",
        ["testGorselIstemi"] = "Güneşli bir günde yeşil tepeler arasında kırmızı çatılı küçük bir ev",
        ["gorselAyarlariKaydedildi"] = "Görsel ayarları kaydedildi.",
        ["sablonKaydedildi"] = "Şablon kaydedildi.",
    };

    /// <summary>
    /// A missing key returns the key itself rather than throwing, so a control without an entry
    /// shows its key text, for example "yardim_label99".
    /// </summary>
    internal static string lang(string anahtar) => dil.TryGetValue(anahtar, out string metin) ? metin : anahtar;

    public Form1()
    {
        InitializeComponent();
        // Runs after InitializeComponent because the list boxes only exist once it has created
        // them; each list is then painted by listeCiz.
        foreach (ListBox liste in new[] { listBox1, listBox2, listBox3, listBox4 })
        {
            liste.DrawItem += listeCiz;
        }
        gridOlustur();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the article grid in code: one title column plus altBaslikSayisi subheading columns,
    /// so with 3 the headers are the title and then "1. ", "2. " and "3. " before the subheading
    /// text.
    /// </summary>
    private void gridOlustur()
    {
        dataGridView = new DataGridView
        {
            Name = "dataGridView",
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            BorderStyle = BorderStyle.None,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        // Attached before any column is added, so every column, including ones added later, is
        // made not sortable.
        dataGridView.ColumnAdded += (s, e) => e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
        dataGridView.Columns.Add("Baslik", lang("baslik"));
        for (int i = 1; i <= altBaslikSayisi; i++)
        {
            dataGridView.Columns.Add("AltBaslik" + i, i + ". " + lang("altBaslik"));
        }
        dataGridView.CellMouseDown += dataGridView_CellMouseDown;
        dataGridView.EditingControlShowing += dataGridView_EditingControlShowing;
        dataGridView.CellEndEdit += dataGridView_CellEndEdit;
        dataGridView.KeyDown += dataGridView_KeyDown;
        dataGridView.CellValueChanged += dataGridView_CellValueChanged;
        // Puts the grid in column 1, row 1 of tableLayoutPanel15.
        tableLayoutPanel15.Controls.Add(dataGridView, 1, 1);
        // Runs button4's click handler directly, with button4 as sender, once the grid and its
        // handlers exist.
        button4_Click(button4, EventArgs.Empty);
        koyuTemaUygula(dataGridView);
    }

    private void listeCiz(object sender, DrawItemEventArgs e)
    {
        ListBox liste = (ListBox)sender;
        // With owner drawing, both the background and the text of each item are painted here; a
        // selected item gets the accent red instead of the list's BackColor.
        bool secili = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
        using (var zemin = new SolidBrush(secili ? Color.FromArgb(250, 79, 93) : liste.BackColor))
        {
            e.Graphics.FillRectangle(zemin, e.Bounds);
        }
        // An empty list raises DrawItem with index -1, so only the background is filled and no
        // item text is read.
        if (e.Index >= 0 && e.Index < liste.Items.Count)
        {
            TextRenderer.DrawText(e.Graphics, liste.GetItemText(liste.Items[e.Index]), liste.Font, e.Bounds, liste.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }

    private void Form1_Load(object sender, EventArgs e)
    {
        // These defaults are set before ayarlariYukle runs, so a saved value in the settings file
        // replaces them; without one, the save folder is under Documents and the folder name is
        // today's date, such as 2024-05-01.
        textBox8.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), softName);
        textBox2.Text = DateTime.Now.ToString("yyyy-MM-dd");
        sablonlariYukle();
        ayarlariYukle();
        baslikSayfasiHazirla();
        sayfaGoster(baslikUret);
        altMenuGoster(null);
    }

    // Kaydedilen kontroller; yüklemede bu sırayla geri yazılır (aile, modellerden önce).
    private Control[] kayitliKontroller => new Control[]
    {
        textBox1, comboBox1, comboBox2, numericUpDown4, textBox8, numericUpDown1, comboBox6, checkBox1,
        numericUpDown2, numericUpDown3, checkBox4, numericUpDown7, textBox2,
        comboBox5, comboBoxModels, comboBoxSize, modelTransparent, model2x, textBox7
    };

    /// <summary>
    /// Writes every control in kayitliKontroller, plus the site list and API address, as one JSON
    /// object that replaces the settings file.
    /// </summary>
    private void ayarlariKaydet()
    {
        if (ayarlarYukleniyor)
        {
            return;
        }
        JObject json = new JObject();
        foreach (Control kontrol in kayitliKontroller)
        {
            // Numbers are written in invariant culture, so 0.7 is stored as "0.7" even on a
            // comma-decimal system; check boxes are stored as "True" or "False" for bool.Parse on
            // load.
            json[kontrol.Name] = kontrol is NumericUpDown sayi ? sayi.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : kontrol is CheckBox kutu ? kutu.Checked.ToString() : kontrol.Text;
        }
        json["siteler"] = JArray.FromObject(siteler);
        json["apiAdresi"] = apiAdresi;
        // Creates the settings folder if it is missing; otherwise WriteAllText would fail on the
        // first save.
        Directory.CreateDirectory(Path.GetDirectoryName(AyarlarDosyaYolu));
        File.WriteAllText(AyarlarDosyaYolu, json.ToString());
    }

    /// <summary>
    /// Restores saved values in kayitliKontroller order; a key that is absent leaves that control
    /// at its Designer value.
    /// </summary>
    private void ayarlariYukle()
    {
        try
        {
            // Any failure, whether a missing file, bad JSON or a value a NumericUpDown rejects as
            // out of range, jumps to the catch and leaves the remaining controls at their Designer
            // values.
            JObject json = JObject.Parse(File.ReadAllText(AyarlarDosyaYolu));
            foreach (Control kontrol in kayitliKontroller)
            {
                string deger = (string)json[kontrol.Name];
                if (deger == null)
                {
                    continue;
                }
                if (kontrol is NumericUpDown sayi)
                {
                    sayi.Value = decimal.Parse(deger, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (kontrol is CheckBox kutu)
                {
                    kutu.Checked = bool.Parse(deger);
                }
                else
                {
                    kontrol.Text = deger;
                }
            }
            // When the key is absent, the current list and address are kept rather than being set
            // to null.
            siteler = json["siteler"]?.ToObject<List<WebsiteInfo>>() ?? siteler;
            apiAdresi = (string)json["apiAdresi"] ?? apiAdresi;
        }
        catch (Exception)
        {
            // Ayar dosyası yok ya da okunamıyor: Designer değerleriyle başlanır.
        }
        finally
        {
            // Cleared in finally, so saving is enabled again even when loading failed.
            ayarlarYukleniyor = false;
        }
        // Runs whether or not loading succeeded, so the site list is always shown.
        siteleriListele();
    }

    /// <summary>
    /// Builds a new client for each request from the current key and address, so an edited key or
    /// address applies to the next call without a restart.
    /// </summary>
    private OpenAIAPI apiOlustur()
    {
        OpenAIAPI api = new OpenAIAPI(textBox1.Text.Trim());
        api.ApiUrlFormat = apiAdresi;
        api.HttpClientFactory = new CustomHttpClientFactory();
        return api;
    }

    private async Task<string> sohbet(string istem)
    {
        ChatRequest istek = new ChatRequest
        {
            Model = comboBox1.Text,
            Temperature = (double)numericUpDown4.Value / 10,
            Messages = new[] { new ChatMessage(ChatMessageRole.User, istem) }
        };
        ChatResult sonuc = await apiOlustur().Chat.CreateChatCompletionAsync(istek);
        // Only the first choice is used.
        return sonuc.Choices[0].Message.TextContent;
    }

    /// <summary>
    /// Shows exactly one of the four pages and hides the others; a panel outside this set hides all
    /// four.
    /// </summary>
    private void sayfaGoster(Panel sayfa)
    {
        foreach (Panel p in new[] { baslikUret, makaleUret, uretilenMakaleler, ayarlar })
        {
            p.Visible = p == sayfa;
        }
        sayfa.BringToFront();
    }

    private void altMenuGoster(Panel altMenu)
    {
        foreach (Panel p in new[] { panelMediaSubMenu, gorselSubMenu, panelPlaylistSubMenu })
        {
            // Toggles the requested submenu and closes the others, so a second click on the same
            // button hides it; passing null, as Form1_Load does, closes all three.
            p.Visible = p == altMenu && !p.Visible;
        }
    }

    private void btnMedia_Click(object sender, EventArgs e) => altMenuGoster(panelMediaSubMenu);
    private void button26_Click(object sender, EventArgs e) => altMenuGoster(gorselSubMenu);
    private void btnPlaylist_Click(object sender, EventArgs e) => altMenuGoster(panelPlaylistSubMenu);
    private void button2_Click(object sender, EventArgs e) => sayfaGoster(makaleUret);
    private void button8_Click(object sender, EventArgs e) => sayfaGoster(baslikUret);
    private void btnEqualizer_Click(object sender, EventArgs e) => sayfaGoster(ayarlar);
    private void btnExit_Click(object sender, EventArgs e) => Close();
    private void btnHelp_Click(object sender, EventArgs e) => MessageBox.Show(lang("yardim"), btnHelp.Text);

    private void button25_Click(object sender, EventArgs e)
    {
        sayfaGoster(ayarlar);
        // Runs after sayfaGoster so the settings page is visible, then walks up from groupBox6 and
        // scrolls every auto-scrolling ancestor so the group comes into view.
        for (Control ust = groupBox6.Parent; ust != null; ust = ust.Parent)
        {
            if (ust is ScrollableControl kaydirilan && kaydirilan.AutoScroll)
            {
                kaydirilan.ScrollControlIntoView(groupBox6);
            }
        }
    }

    /// <summary>
    /// The help key is built from the control's Name, so label3 reads "yardim_label3"; renaming a
    /// label in the Designer disconnects it from its text.
    /// </summary>
    private void yardimGoster(object sender) => MessageBox.Show(lang("yardim_" + ((Control)sender).Name), ((Control)sender).Text);
    private void label3_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label14_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label45_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label46_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label42_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label34_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label35_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label36_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label27_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label32_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label38_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label11_Click(object sender, EventArgs e) => yardimGoster(sender);
    private void label12_Click(object sender, EventArgs e) => yardimGoster(sender);

    /// <summary>
    /// Shows the tooltip just below the button (y equals its height) for 3000 ms, looked up as
    /// "ipucu_" plus the button name.
    /// </summary>
    private void ipucuGoster(object sender) => toolTip1.Show(lang("ipucu_" + ((Control)sender).Name), (Control)sender, 0, ((Control)sender).Height, 3000);
    private void button1_MouseEnter(object sender, EventArgs e) => ipucuGoster(sender);
    private void button9_MouseEnter_1(object sender, EventArgs e) => ipucuGoster(sender);
    private void button11_MouseEnter(object sender, EventArgs e) => ipucuGoster(sender);
    private void button14_MouseEnter(object sender, EventArgs e) => ipucuGoster(sender);
}
