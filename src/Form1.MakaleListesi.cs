/*
 * Adds article-list handling and a few small data types to Form1. The grid shows one row per
 * article, with a title column and numbered subheading columns, and makaleListesi must stay
 * index-aligned with the grid rows because button4_Click adds to both together. Paste and cell
 * edits go through guncelleDataGridViewCell, which copies the current row's title into its Makale,
 * rebuilds the "title (#: subheadings)" summary in richTextBox2 and reapplies the dark theme.
 * SaveFinalContentToExcel writes an article as an .html file and appends it as a row of table.xlsx
 * in the same folder.
 */
using makaleAiBot.Properties;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;

using OpenAI_API;
using OpenAI_API.Chat;
using OpenAI_API.Models;

using Svg;

using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

#pragma warning disable CS8604
#pragma warning disable CS8601
#pragma warning disable CS8600
#pragma warning disable CS8603
#pragma warning disable CS0168
#pragma warning disable CS8618 // Null atanabilir olmayan alan, oluşturucudan çıkarken null olmayan bir değer içermelidir. Alanı null atanabilir olarak değiştirmeyi düşünün.

namespace makaleAiBot
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sets the grid-wide default colors and then stamps the same colors onto every existing
        /// cell and header, so later rows start with the defaults only. EnableHeadersVisualStyles
        /// must be false or the header colors are ignored.
        /// </summary>
        internal static void koyuTemaUygula(DataGridView dataGridView)
        {
            dataGridView.EnableHeadersVisualStyles = false;
            dataGridView.BackgroundColor = Color.FromArgb(22, 22, 22);

            dataGridView.DefaultCellStyle.BackColor = Color.FromArgb(33, 33, 33);
            dataGridView.DefaultCellStyle.ForeColor = Color.White;

            dataGridView.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(23, 21, 32);
            dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;

            dataGridView.RowHeadersDefaultCellStyle.BackColor = Color.FromArgb(23, 21, 32);
            dataGridView.RowHeadersDefaultCellStyle.ForeColor = Color.White;

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    cell.Style.BackColor = Color.FromArgb(33, 33, 33); 
                    cell.Style.ForeColor = Color.White; 
                }
            }

            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                column.HeaderCell.Style.BackColor = Color.FromArgb(23, 21, 32); 
                column.HeaderCell.Style.ForeColor = Color.White;
            }
        }
        /// <summary>
        /// DisplayName gives an empty string when Name is null.
        /// </summary>
        public class ModelItem
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Family { get; set; }
            public string DisplayName => Name ?? "";

            public ModelItem(string id, string name, string family)
            {
                Id = id;
                Name = name;
                Family = family;
            }
        }
        /// <summary>
        /// Each CreateClient call returns a new HttpClient, ignores the name, and uses a timeout in
        /// seconds, 300 by default, which is five minutes.
        /// </summary>
        public class CustomHttpClientFactory : IHttpClientFactory
        {
            public readonly double defaultTimeout;
            public CustomHttpClientFactory(double defaultTimeout = 300)
            {
                this.defaultTimeout = defaultTimeout;
            }
            public HttpClient CreateClient(string name)
            {
                var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(defaultTimeout);
                return client;
            }
        }
        public class WebsiteInfo
        {
            public string Url { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }

        }
        /// <summary>
        /// AltBasliklar starts as an empty list, so it is not null after construction.
        /// </summary>
        public class Makale
        {
            public string Baslik { get; set; }
            public List<string> AltBasliklar { get; set; }

            public Makale()
            {
                AltBasliklar = new List<string>();
            }
        }
        private static string softName = Assembly.GetExecutingAssembly().GetName().Name;
        /// <summary>
        /// Resolves to CommonApplicationData\&lt;assembly name&gt;\ayarlar.config. It depends on
        /// softName, which is declared above it so it is initialized first.
        /// </summary>
        private static readonly string AyarlarDosyaYolu = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), softName, "ayarlar.config");

        /// <summary>
        /// The target folder ArticleSaveDir\kayitKlasoru must already exist, because
        /// File.WriteAllText does not create directories. The file name is cleaned, but the Excel
        /// row keeps the raw title.
        /// </summary>
        private async void SaveFinalContentToExcel(string baslik, string icerik)
        {
            // Removes every '=' except in "width=" and "src=", which are parked as "width\0" and
            // "src\0", then restored. For example, <img src="a.png" width="80" alt="b"> becomes
            // <img src="a.png" width="80" alt"b">.
            icerik = icerik.Replace("width=", "width\0");
            icerik = icerik.Replace("src=", "src\0");
            icerik = icerik.Replace("=", "");
            icerik = icerik.Replace("width\0", "width=");
            icerik = icerik.Replace("src\0", "src=");

            string klasorYolu = ArticleSaveDir + "\\" + kayitKlasoru;
            string dosyaAdi = baslik + ".html";
            // The characters \ / : * ? " < > | are removed from the title, and an existing file with
            // the same name is overwritten.
            string dosyaYolu = Path.Combine(klasorYolu, Regex.Replace(dosyaAdi, @"[\\/:*?""<>|]", ""));

            File.WriteAllText(dosyaYolu, icerik);

            string excelFilePath = Path.Combine(klasorYolu, "table.xlsx");
            using (var excelPackage = File.Exists(excelFilePath) ? new ExcelPackage(new FileInfo(excelFilePath)) : new ExcelPackage())
            {
                // Worksheet'i al veya ekle
                var worksheet = excelPackage.Workbook.Worksheets.Count == 0 ? excelPackage.Workbook.Worksheets.Add("Veri") : excelPackage.Workbook.Worksheets[0];
                // An empty sheet has a null Dimension, giving 1. Otherwise this is the row after
                // the last used one: a header plus three articles ends at row 4, so the new row is
                // 5.
                int lastRow = worksheet.Dimension?.End.Row + 1 ?? 1;

                // İlk satırda sütun adlarını ekle (yalnızca ilk kez)
                if (lastRow == 1)
                {
                    worksheet.Cells[1, 1].Value = "title";
                    worksheet.Cells[1, 2].Value = "content";
                    lastRow = 2;
                }

                // Yeni başlık ve içeriği Excel'e yaz
                worksheet.Cells[lastRow, 1].Value = baslik;
                worksheet.Cells[lastRow, 2].Value = icerik;

                // Excel dosyasını kaydet
                try
                {
                    excelPackage.SaveAs(new FileInfo(excelFilePath));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(lang("excelBaskaIslem"), lang("soru"), MessageBoxButtons.OK, MessageBoxIcon.Question);

                    try
                    {
                        excelPackage.SaveAs(new FileInfo(excelFilePath));
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(lang("tekrarBasarisiz"));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// guncelleDataGridViewCell looks up columns by name from "AltBaslik1" to "AltBaslik" plus
        /// this count, so it must match the number of subheading columns in the grid.
        /// </summary>
        private int altBaslikSayisi = 3;
        /// <summary>
        /// The new column number equals Columns.Count. With Baslik plus AltBaslik1 to AltBaslik3,
        /// four columns, it adds "AltBaslik4", headed "4. " and the localized text. This numbering
        /// matches altBaslikSayisi only while Baslik is the single other column.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            int lastAltBaslikNumarasi = dataGridView.Columns.Count - 1;

            dataGridView.Columns.Add("AltBaslik" + (lastAltBaslikNumarasi + 1), (lastAltBaslikNumarasi + 1) + ". " + lang("altBaslik"));

            altBaslikSayisi++;
        }

        /// <summary>
        /// Adds the Makale and the grid row together, keeping list index and row index equal.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            // Yeni bir makale ekleme
            Makale yeniMakale = new Makale();
            yeniMakale.Baslik = "";
            makaleListesi.Add(yeniMakale);

            // Yeni bir satır ekleme
            DataGridViewRow yeniSatir = new DataGridViewRow();
            yeniSatir.CreateCells(dataGridView);
            dataGridView.Rows.Add(yeniSatir);
        }

        /// <summary>
        /// -1 means no cell has been clicked yet.
        /// </summary>
        private int lastClickedRowIndex = -1;
        private int lastClickedColumnIndex = -1;
        /// <summary>
        /// Set to true when an editing control is shown and back to false when the edit ends.
        /// </summary>
        private bool editingStarted = false;
        /// <summary>
        /// Header clicks, index -1, are ignored. The first mouse-down on a cell selects it and
        /// records it. A second mouse-down on the same cell opens the editor.
        /// </summary>
        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                DataGridViewCell clickedCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

                if (e.RowIndex == lastClickedRowIndex && e.ColumnIndex == lastClickedColumnIndex)
                {
                    // Aynı hücreye ikinci tıklamada düzenlemeyi başlat
                    dataGridView.BeginEdit(true);

                    DataGridViewTextBoxEditingControl editingControl = dataGridView.EditingControl as DataGridViewTextBoxEditingControl;

                    if (editingControl != null)
                    {
                        // BeginEdit(true) selects all the text, so moving the caret to the end
                        // makes typing append instead of replacing.
                        editingControl.SelectionStart = editingControl.Text.Length;
                    }
                }
                else
                {
                    // Farklı bir hücreye tıklama
                    lastClickedRowIndex = e.RowIndex;
                    lastClickedColumnIndex = e.ColumnIndex;

                    // Tıklanan hücreyi seçili yap
                    dataGridView.CurrentCell = clickedCell;
                }
            }
        }

        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            editingStarted = true;
        }

        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            editingStarted = false;
        }


        /// <summary>
        /// Pastes tab-separated clipboard text starting at the current cell, which must not be
        /// null. For example, "A\tB\nC" at row 0, column 1 writes A and B into row 0, columns 1 and
        /// 2, and C into row 1, column 1.
        /// </summary>
        private void PasteToDataGridFromClipboard(DataGridView dt)
        {
            string text = Clipboard.GetText();
            if (!string.IsNullOrEmpty(text))
            {
                string[] lines = text.Replace("\r\n", "\n").Split('\n');
                int rowIndex = dt.CurrentCell.RowIndex;
                int colIndex = dt.CurrentCell.ColumnIndex;

                for (int i = 0; i < lines.Length; i++)
                {
                    // One row is appended per line, even for an empty or trailing line. Appending
                    // it first keeps rowIndex + i inside RowCount, since RowCount grows by one
                    // each pass.
                    button4.PerformClick();

                    if (rowIndex + i < dt.RowCount && !string.IsNullOrEmpty(lines[i]))
                    {
                        string[] values = lines[i].Split('\t');
                        for (int j = 0; j < values.Length; j++)
                        {
                            if (colIndex + j < dt.ColumnCount)
                            {
                                // Empty values are written as string.Empty, not null.
                                dt.Rows[rowIndex + i].Cells[colIndex + j].Value = !string.IsNullOrEmpty(values[j]) ? values[j] : string.Empty;
                            }
                            else
                            {
                                // j grows by one at a time, so adding one column is enough to make
                                // the index valid.
                                button3.PerformClick();

                                if (colIndex + j < dt.ColumnCount)
                                {
                                    dt.Rows[rowIndex + i].Cells[colIndex + j].Value = !string.IsNullOrEmpty(values[j]) ? values[j] : string.Empty;
                                }
                            }

                            // A rowIndex + i of 0 is treated by guncelleDataGridViewCell as "use
                            // the current row".
                            guncelleDataGridViewCell(rowIndex + i);
                        }
                    }
                }
            }
        }

        private void dataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V)
            {
                PasteToDataGridFromClipboard(dataGridView);
            }
        }

        /// <summary>
        /// A rowIndex of 0 means the current row, so row 0 is also reached through CurrentRow. Only
        /// makaleListesi[rowIndex] gets a refreshed title, but every article's summary line is
        /// rebuilt. IndexOf compares by reference, so each Makale finds its own row.
        /// </summary>
        private void guncelleDataGridViewCell(int rowIndex = 0)
        {
            if(rowIndex == 0)
            {
                rowIndex = dataGridView.CurrentRow.Index;
            }

            List<string> dizelerListesi = new List<string>();

            foreach (var makale in makaleListesi)
            {
                List<string> altBasliklar = new List<string>();

                for (int i = 1; i <= altBaslikSayisi; i++)
                {
                    object altBaslikValue = dataGridView.Rows[makaleListesi.IndexOf(makale)].Cells["AltBaslik" + i].Value;

                    if (altBaslikValue != null)
                    {
                        // Empty cells that are not null are kept, trimmed to "".
                        altBasliklar.Add(altBaslikValue.ToString().Trim());
                    }
                }

                DataGridViewCell baslikHucresi = dataGridView.Rows[rowIndex].Cells["Baslik"];
                makaleListesi[rowIndex].Baslik = baslikHucresi.Value != null ? baslikHucresi.Value.ToString() : string.Empty;

                string dize = $"{makale.Baslik} (#: {string.Join(", ", altBasliklar)})";
                dizelerListesi.Add(dize);
            }

            richTextBox2.Text = string.Join("\n", dizelerListesi);

            richTextBox2.Text = richTextBox2.Text.Replace(" , ", "").Replace(",,", "").Replace(":,", ":").Replace(", )", ")");
            // A line with no subheadings, "X (#: )", becomes "X". An empty article becomes an
            // empty line, and doubled newlines are collapsed in a single pass.
            richTextBox2.Text = richTextBox2.Text.Replace(" (#: )", "").Replace("\n\n", "\n");

            // Reapplied so that cells and columns added since the last call get the dark colors.
            koyuTemaUygula(dataGridView);
        }


        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            guncelleDataGridViewCell(0);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Moves focus off the grid before the final summary rebuild for the current row.
            button4.Focus();
            guncelleDataGridViewCell(0);
        }

    }
}
