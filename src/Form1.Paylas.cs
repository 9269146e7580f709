namespace makaleAiBot;

// Paylaş sayfası
public partial class Form1
{
    private void siteleriListele()
    {
    }

    private void button16_Click_2(object sender, EventArgs e)
    {
        sayfaGoster(uretilenMakaleler);
    }

    private void button6_Click_1(object sender, EventArgs e)
    {
    }

    private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void listBox2_KeyDown(object sender, KeyEventArgs e)
    {
    }

    private void pictureBox3_Click(object sender, EventArgs e)
    {
    }

    private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void button12_Click_1(object sender, EventArgs e)
    {
    }

    private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
    {
    }

    private void button1_Click_1(object sender, EventArgs e)
    {
    }

    private void timer2_Tick(object sender, EventArgs e)
    {
    }
}
