namespace makaleAiBot;

// Makale Üret sayfası
public partial class Form1
{
    /// <summary>
    /// Görsel ayarlarıyla bir görsel üretir (SVG çizilir, şeffaflık ve 2x uygulanır).
    /// </summary>
    private async Task<Bitmap> gorselUret(string istem)
    {
        throw new NotImplementedException();
    }

    private void button23_Click_1(object sender, EventArgs e)
    {
    }

    private void button21_Click(object sender, EventArgs e)
    {
    }

    private void checkBox1_CheckedChanged_1(object sender, EventArgs e)
    {
    }

    private void numericUpDown2_ValueChanged(object sender, EventArgs e)
    {
    }

    private void numericUpDown2_Leave(object sender, EventArgs e)
    {
    }

    private void numericUpDown3_ValueChanged(object sender, EventArgs e)
    {
    }

    private void numericUpDown3_Leave(object sender, EventArgs e)
    {
    }

    private void checkBox4_CheckedChanged(object sender, EventArgs e)
    {
    }

    private void numericUpDown7_ValueChanged_1(object sender, EventArgs e)
    {
    }

    private void richTextBox3_Leave(object sender, EventArgs e)
    {
    }

    private void textBox2_TextChanged(object sender, EventArgs e)
    {
    }

    private void textBox2_Leave(object sender, EventArgs e)
    {
    }

    private void button10_Click_1(object sender, EventArgs e)
    {
    }

    private void button11_Click(object sender, EventArgs e)
    {
    }

    private void makaleci_Tick(object sender, EventArgs e)
    {
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
    }

    private void label39_Click_1(object sender, EventArgs e)
    {
    }

    private void statusText_Click(object sender, EventArgs e)
    {
    }
}
