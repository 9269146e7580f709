using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using makaleAiBot;
using Newtonsoft.Json.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace makaleAiBot.Tests;

/// <summary>
/// Test yardımcısı: Mono'nun WinForms'u için her form tek bir iş parçacığında kurulur ve sürülür;
/// açılan mesaj kutuları kaydedilip kapatılır. Sunucu adresleri tests/run.sh'den gelir.
/// </summary>
public static class Ui
{
    private static readonly BlockingCollection<Action> isler = new BlockingCollection<Action>();
    public static readonly List<string> Mesajlar = new List<string>();
    public static readonly string AyarDosyasi = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "makaleAiBot", "ayarlar.config");
    public static string ApiAdresi => Environment.GetEnvironmentVariable("OPENAI_STANDIN") ?? "http://127.0.0.1:5055/{0}/{1}";
    public static string ApiAnahtari => Environment.GetEnvironmentVariable("OPENAI_STANDIN_KEY") ?? "test-anahtar";

    static Ui()
    {
        Thread is_ = new Thread(() =>
        {
            System.Windows.Forms.Timer kapatici = new System.Windows.Forms.Timer { Interval = 50 };
            kapatici.Tick += (s, e) => MesajlariKapat();
            kapatici.Start();
            foreach (Action a in isler.GetConsumingEnumerable()) a();
        });
        is_.SetApartmentState(ApartmentState.STA);
        is_.IsBackground = true;
        is_.Start();
    }

    private static void MesajlariKapat()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
        {
            FieldInfo metin = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (metin != null && f.Visible)
            {
                Mesajlar.Add((string)metin.GetValue(f));
                f.Close();
            }
        }
    }

    /// <summary>Runs the action on the UI thread and rethrows what it throws.</summary>
    public static void Run(Action a)
    {
        Exception hata = null;
        using (ManualResetEventSlim bitti = new ManualResetEventSlim())
        {
            isler.Add(() => { try { a(); } catch (Exception e) { hata = e; } finally { bitti.Set(); } });
            bitti.Wait();
        }
        if (hata != null) throw new Exception(hata.Message, hata);
    }

    /// <summary>Pumps messages until the condition holds or the time is up (UI thread only).</summary>
    public static bool Bekle(Func<bool> kosul, int ms = 30000)
    {
        Stopwatch sure = Stopwatch.StartNew();
        while (!kosul())
        {
            if (sure.ElapsedMilliseconds > ms) return false;
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return true;
    }

    /// <summary>A settings file pointing at the stand-in, with a fresh save folder (UI thread or not).</summary>
    public static JObject StandInAyarlari(string kayitKlasoru)
    {
        Directory.CreateDirectory(kayitKlasoru);
        return new JObject { ["apiAdresi"] = ApiAdresi, ["textBox1"] = ApiAnahtari, ["textBox8"] = kayitKlasoru };
    }

    public static string GeciciKlasor() => Path.Combine(Path.GetTempPath(), "makaleAiBot-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));

    /// <summary>Writes the settings file (null removes it), then opens Form1 as Program does (UI thread only).</summary>
    public static Form1 Ac(JObject ayarlar)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(AyarDosyasi));
        if (ayarlar == null) File.Delete(AyarDosyasi);
        else File.WriteAllText(AyarDosyasi, ayarlar.ToString());
        Mesajlar.Clear();
        Form1 form = new Form1();
        form.Show();
        Application.DoEvents();
        return form;
    }
}
