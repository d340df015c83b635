using System;
using System.Windows.Forms;

static class Program
{
    // Shows the overlay and prints the dragged rectangle, as a calling program would.
    [STAThread]
    static void Main()
    {
        using (CaptureRectForm form = new CaptureRectForm())
        {
            if (form.ShowDialog() == DialogResult.OK)
            {
                Console.WriteLine(form.SelectedRect);
            }
        }
    }
}
