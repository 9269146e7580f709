/*
 * Checks Form1's navigation and article grid on the UI thread through Ui.Run, opening the form
 * with no settings file. The first test clicks the side menu buttons in turn and asserts which
 * pages and submenus are visible after each. It then checks that help shows a message naming
 * Başlık Üret and that exit disposes the form. The second test adds a row and subheading columns
 * to the grid and checks that edited cells reach the preview text.
 */
namespace makaleAiBot.Tests;

public class PencereTests
{
    [Fact]
    public void SolMenuDugmeleriSayfalariGosterir() => Ui.Run(() =>
    {
        Form1 form = Ui.Ac(null);
        Assert.True(form.baslikUret.Visible);
        Assert.False(form.panelMediaSubMenu.Visible || form.gorselSubMenu.Visible || form.panelPlaylistSubMenu.Visible);
        form.btnMedia.PerformClick();
        Assert.True(form.panelMediaSubMenu.Visible);
        form.button2.PerformClick();
        Assert.True(form.makaleUret.Visible && !form.baslikUret.Visible);
        form.btnPlaylist.PerformClick();
        Assert.True(form.panelPlaylistSubMenu.Visible && !form.panelMediaSubMenu.Visible);
        form.button8.PerformClick();
        Assert.True(form.baslikUret.Visible && !form.makaleUret.Visible);
        form.btnGorsel.PerformClick();
        form.button25.PerformClick();
        Assert.True(form.ayarlar.Visible && form.gorselSubMenu.Visible);
        form.button16.PerformClick();
        Assert.True(form.uretilenMakaleler.Visible && !form.ayarlar.Visible);
        form.btnEqualizer.PerformClick();
        Assert.True(form.ayarlar.Visible);
        form.btnHelp.PerformClick();
        Assert.Contains(Ui.Mesajlar, m => m.Contains("Başlık Üret"));
        form.btnExit.PerformClick();
        // Disposal is awaited with message pumping for up to three seconds; the failure message
        // adds btnExit.CanSelect.
        Assert.True(Ui.Bekle(() => form.IsDisposed, 3000), "btnExit " + form.btnExit.CanSelect);
    });

    [Fact]
    public void MakaleVeAltBaslikEklenirBaslikOnizlemeyeGecer() => Ui.Run(() =>
    {
        Form1 form = Ui.Ac(null);
        form.btnMedia.PerformClick();
        form.button2.PerformClick();
        form.button4.PerformClick();
        form.button3.PerformClick();
        Assert.Equal(2, form.dataGridView.Rows.Count);
        Assert.Equal(5, form.dataGridView.Columns.Count);
        Assert.Equal("4. Alt Başlık", form.dataGridView.Columns[4].HeaderText);
        form.dataGridView.CurrentCell = form.dataGridView.Rows[1].Cells[0];
        form.dataGridView.Rows[1].Cells["Baslik"].Value = "Kedi Bakımı";
        form.dataGridView.Rows[1].Cells["AltBaslik2"].Value = "Beslenme";
        // The preview shows the title followed by its subheadings in the form (#: ...).
        Assert.Contains("Kedi Bakımı (#: Beslenme)", form.richTextBox2.Text);
        form.Close();
        Assert.True(form.IsDisposed);
    });
}
