namespace makaleAiBot;

// Ayarlar sayfası
public partial class Form1
{
    private void sablonlariYukle()
    {
    }

    private void textBox1_TextChanged(object sender, EventArgs e)
    {
    }

    private void textBox1_Leave(object sender, EventArgs e)
    {
    }

    private void comboBox1_SelectedIndexChanged_1(object sender, EventArgs e)
    {
    }

    private void comboBox1_Leave(object sender, EventArgs e)
    {
    }

    private void button14_Click(object sender, EventArgs e)
    {
    }

    private void comboBox5_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void comboBoxModels_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void comboBoxSize_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void modelTransparent_CheckedChanged(object sender, EventArgs e)
    {
    }

    private void model2x_CheckedChanged(object sender, EventArgs e)
    {
    }

    private void textBox7_TextChanged_1(object sender, EventArgs e)
    {
    }

    private void button7_Click_3(object sender, EventArgs e)
    {
    }

    private void button22_Click(object sender, EventArgs e)
    {
    }

    private void label18_Click(object sender, EventArgs e)
    {
    }

    private void textBox8_TextChanged(object sender, EventArgs e)
    {
    }

    private void textBox8_Leave(object sender, EventArgs e)
    {
    }

    private void button13_Click_1(object sender, EventArgs e)
    {
    }

    private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void comboBox2_Leave(object sender, EventArgs e)
    {
    }

    private void comboBox2_TextChanged(object sender, EventArgs e)
    {
    }

    private void numericUpDown4_ValueChanged(object sender, EventArgs e)
    {
    }

    private void comboBox6_SelectedIndexChanged_1(object sender, EventArgs e)
    {
    }

    private void button15_Click(object sender, EventArgs e)
    {
    }
}
