namespace makaleAiBot;

// Başlık Üret sayfası
public partial class Form1
{
    private void radioButton1_CheckedChanged(object sender, EventArgs e)
    {
    }

    private void radioButton2_CheckedChanged(object sender, EventArgs e)
    {
    }

    private void pictureBox2_Click_1(object sender, EventArgs e)
    {
    }

    private void numericUpDown1_ValueChanged(object sender, EventArgs e)
    {
    }

    private void button19_Click(object sender, EventArgs e)
    {
    }

    private void button9_Click_2(object sender, EventArgs e)
    {
    }

    private void listBox1_KeyDown(object sender, KeyEventArgs e)
    {
    }

    private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void button17_Click(object sender, EventArgs e)
    {
    }

    private void button5_Click_1(object sender, EventArgs e)
    {
    }

    private void button24_Click(object sender, EventArgs e)
    {
    }

    private void button20_Click(object sender, EventArgs e)
    {
    }

    private void button18_Click(object sender, EventArgs e)
    {
    }
}
