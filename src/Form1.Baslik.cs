/*
 * Runs the title generation page: keywords come either from richTextBox1 or from a text file
 * listed in listBox4, and each keyword is sent to sohbet together with the language and the title
 * count. Each reply is split into lines, numbering and bullets are stripped, and every non-empty
 * line is appended to listBox1. basliklarDegisti keeps the count label and the delete button in
 * step with listBox1. button17 copies the titles into empty Baslik cells of the article grid.
 */
using System.Text.RegularExpressions;

namespace makaleAiBot;

// Başlık Üret sayfası
public partial class Form1
{
    private void baslikSayfasiHazirla()
    {
        kaynakGoster();
        basliklarDegisti();
    }

    /// <summary>
    /// radioButton2 selects file mode; one keyword source is shown and the other is hidden.
    /// </summary>
    private void kaynakGoster()
    {
        bool dosyadan = radioButton2.Checked;
        richTextBox1.Visible = !dosyadan;
        listBox4.Visible = donguListTitle.Visible = donguDosyaSec.Visible = dosyadan;
    }

    private void radioButton1_CheckedChanged(object sender, EventArgs e) => kaynakGoster();

    private void radioButton2_CheckedChanged(object sender, EventArgs e) => kaynakGoster();

    private void pictureBox2_Click_1(object sender, EventArgs e)
    {
        listBox4.Items.Clear();
        label21.Text = "";
    }

    private void numericUpDown1_ValueChanged(object sender, EventArgs e) => ayarlariKaydet();

    private void button19_Click(object sender, EventArgs e)
    {
        using (OpenFileDialog dosyaSec = new OpenFileDialog { Filter = lang("metinDosyasi") })
        {
            if (dosyaSec.ShowDialog() == DialogResult.OK)
            {
                anahtarKelimeDosyasiOku(dosyaSec.FileName);
            }
        }
    }

    /// <summary>
    /// Replaces the list with the file's trimmed, non-empty lines, so "çay\n\n  kahve \n" gives two
    /// entries.
    /// </summary>
    internal void anahtarKelimeDosyasiOku(string yol)
    {
        listBox4.Items.Clear();
        listBox4.Items.AddRange(File.ReadAllLines(yol).Select(s => s.Trim()).Where(s => s != "").ToArray<object>());
        label21.Text = Path.GetFileName(yol);
    }

    /// <summary>
    /// Reads only from the active source; the other source's contents are ignored.
    /// </summary>
    private List<string> anahtarKelimeler()
    {
        IEnumerable<string> satirlar = radioButton2.Checked ? listBox4.Items.Cast<string>() : richTextBox1.Lines;
        return satirlar.Select(s => s.Trim()).Where(s => s != "").ToList();
    }

    private async void button9_Click_2(object sender, EventArgs e)
    {
        List<string> kelimeler = anahtarKelimeler();
        // The checks run in this order and only the first failure is reported: a missing key, then
        // no keywords, then a title count of zero.
        string engel = textBox1.Text.Trim() == "" ? "apiAnahtariYok" : kelimeler.Count == 0 ? "anahtarKelimeYok" : numericUpDown1.Value == 0 ? "baslikSayisiSifir" : null;
        if (engel != null)
        {
            MessageBox.Show(lang(engel));
            return;
        }
        button9.Enabled = false;
        int uretilen = 0;
        try
        {
            // One request per keyword, with results appended after any existing titles. An
            // exception ends the loop, keeps the titles already added, and puts its message in
            // label30.
            for (int i = 0; i < kelimeler.Count; i++)
            {
                label30.Text = (i + 1) + " / " + kelimeler.Count;
                string cevap = await sohbet(string.Format(lang("baslikIstemi"), kelimeler[i], comboBox2.Text, numericUpDown1.Value));
                foreach (string satir in cevap.Split('\n'))
                {
                    // Strips a leading "3.", "2)", "-", "*" or "•" and the spaces around it, so "
                    // 2) Kedi bakımı" becomes "Kedi bakımı"; lines left empty are neither added
                    // nor counted.
                    string baslik = Regex.Replace(satir, @"^\s*(\d+\s*[.)]|[-*•])\s*", "").Trim();
                    if (baslik != "")
                    {
                        listBox1.Items.Add(baslik);
                        uretilen++;
                    }
                }
                basliklarDegisti();
            }
            label30.Text = string.Format(lang("basliklarUretildi"), uretilen);
        }
        catch (Exception ex)
        {
            label30.Text = ex.Message;
        }
        finally
        {
            button9.Enabled = true;
        }
    }

    /// <summary>
    /// Called after every change to listBox1 so the count label and the delete button's state stay
    /// current.
    /// </summary>
    private void basliklarDegisti()
    {
        label2.Text = string.Format(lang("uretilenBasliklar"), listBox1.Items.Count);
        button20.Enabled = listBox1.SelectedIndex >= 0;
    }

    private IEnumerable<string> basliklar => listBox1.Items.Cast<string>();

    private void seciliBaslikSil()
    {
        if (listBox1.SelectedIndex >= 0)
        {
            listBox1.Items.RemoveAt(listBox1.SelectedIndex);
            basliklarDegisti();
        }
    }

    private void listBox1_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            seciliBaslikSil();
        }
    }

    private void listBox1_SelectedIndexChanged(object sender, EventArgs e) => button20.Enabled = listBox1.SelectedIndex >= 0;

    private void button20_Click(object sender, EventArgs e) => seciliBaslikSil();

    private void button18_Click(object sender, EventArgs e)
    {
        listBox1.Items.Clear();
        basliklarDegisti();
    }

    private void button5_Click_1(object sender, EventArgs e)
    {
        if (listBox1.Items.Count > 0)
        {
            Clipboard.SetText(string.Join(Environment.NewLine, basliklar));
        }
    }

    private void button24_Click(object sender, EventArgs e)
    {
        using (SaveFileDialog dosyaKaydet = new SaveFileDialog { Filter = lang("metinDosyasi"), FileName = lang("basliklarDosyaAdi") })
        {
            if (dosyaKaydet.ShowDialog() == DialogResult.OK)
            {
                basliklariKaydet(dosyaKaydet.FileName);
            }
        }
    }

    internal void basliklariKaydet(string yol) => File.WriteAllLines(yol, basliklar);

    /// <summary>
    /// Each title goes into the next row whose Baslik cell is empty, and the scan continues from
    /// the row just filled. When no empty row is left, button4_Click is called, and the code then
    /// expects row satir to exist in both dataGridView and makaleListesi. For example, a grid
    /// already holding A and C, with titles A, C and D, gets three new rows below.
    /// </summary>
    private void button17_Click(object sender, EventArgs e)
    {
        if (listBox1.Items.Count == 0)
        {
            return;
        }
        int satir = 0;
        foreach (string baslik in basliklar)
        {
            while (satir < dataGridView.Rows.Count && !string.IsNullOrEmpty(dataGridView.Rows[satir].Cells["Baslik"].Value as string))
            {
                satir++;
            }
            if (satir == dataGridView.Rows.Count)
            {
                button4_Click(button4, EventArgs.Empty);
            }
            makaleListesi[satir].Baslik = baslik;
            dataGridView.Rows[satir].Cells["Baslik"].Value = baslik;
        }
        // Runs once after the loop, with the index of the last row filled.
        guncelleDataGridViewCell(satir);
    }
}
