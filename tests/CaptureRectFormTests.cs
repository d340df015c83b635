/*
 * Tests the rectangle-capture overlay by calling its protected mouse and paint handlers through
 * reflection instead of sending real input. Each test shows a fresh form, feeds it mouse events
 * converted from virtual-desktop to client coordinates, and then checks the bounds, selection,
 * dialog result, visibility or painted pixels.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class CaptureRectFormTests
{
    // Calls the form's own protected override, as Windows Forms would.
    static void Raise(Form form, string name, object args)
    {
        // The method is looked up on Control, where OnMouseDown, OnPaint and the others are
        // declared, and Invoke still dispatches virtually to the form's override.
        typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(form, new[] { args });
    }

    // Takes virtual-desktop coordinates; the form gets client ones.
    static void Mouse(Form form, string name, MouseButtons button, int x, int y)
    {
        Rectangle screen = SystemInformation.VirtualScreen;
        // The virtual-screen origin is subtracted because the overlay is expected to cover that
        // area, so with a monitor at left -1920 an x of 100 becomes client x 2020.
        Raise(form, name, new MouseEventArgs(button, 1, x - screen.Left, y - screen.Top, 0));
    }

    static CaptureRectForm Shown()
    {
        CaptureRectForm form = new CaptureRectForm();
        form.Show();
        return form;
    }

    // Paints the form onto black and reads one pixel back, in client coordinates.
    static Color Pixel(Form form, int x, int y)
    {
        using (Bitmap bitmap = new Bitmap(200, 200))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.Black);
            // Only a 200 by 200 area is painted, so every pixel read back must fall inside it.
            Raise(form, "OnPaint", new PaintEventArgs(graphics, new Rectangle(0, 0, 200, 200)));
            return bitmap.GetPixel(x, y);
        }
    }

    [Fact]
    public void OverlayCoversTheVirtualDesktopBorderlessAndTopmost()
    {
        using (CaptureRectForm form = Shown())
        {
            Assert.Equal(SystemInformation.VirtualScreen, form.Bounds);
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
            Assert.True(form.TopMost);
        }
    }

    [Fact]
    public void LeftDragSelectsNormalizedRectClickGivesEmptyOtherButtonsIgnored()
    {
        using (CaptureRectForm form = Shown())
        {
            Mouse(form, "OnMouseDown", MouseButtons.Left, 100, 50);
            Mouse(form, "OnMouseMove", MouseButtons.Left, 70, 60);
            Mouse(form, "OnMouseUp", MouseButtons.Left, 40, 80);
            // A press at (100,50) and a release at (40,80) give left 40, top 50, width 60 and
            // height 30, whichever corner came first.
            Assert.Equal(new Rectangle(40, 50, 60, 30), form.SelectedRect);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.False(form.Visible);
        }
        using (CaptureRectForm form = Shown())
        {
            Mouse(form, "OnMouseDown", MouseButtons.Left, 30, 20);
            Mouse(form, "OnMouseUp", MouseButtons.Left, 30, 20);
            Assert.Equal(new Rectangle(30, 20, 0, 0), form.SelectedRect);
        }
        using (CaptureRectForm form = Shown())
        {
            Mouse(form, "OnMouseDown", MouseButtons.Right, 100, 50);
            Mouse(form, "OnMouseUp", MouseButtons.Right, 40, 80);
            Assert.Equal(Rectangle.Empty, form.SelectedRect);
            Assert.Equal(DialogResult.None, form.DialogResult);
            Assert.True(form.Visible);
        }
    }

    [Fact]
    public void DragIsDrawnAsRedOutlineWithWhiteFillAndNothingOtherwise()
    {
        using (CaptureRectForm form = Shown())
        {
            // A move with no left press beforehand must draw nothing, so the pixel stays black.
            Mouse(form, "OnMouseMove", MouseButtons.None, 40, 80);
            Assert.Equal(Color.Black.ToArgb(), Pixel(form, 70, 65).ToArgb());
            Mouse(form, "OnMouseDown", MouseButtons.Left, 100, 50);
            Mouse(form, "OnMouseMove", MouseButtons.Left, 40, 80);
            Point origin = SystemInformation.VirtualScreen.Location;
            // x 39 sits just left of the selection's left edge at 40, where the outline is
            // expected, while x 70 lies inside the selection.
            Color outline = Pixel(form, 39 - origin.X, 65 - origin.Y);
            Color fill = Pixel(form, 70 - origin.X, 65 - origin.Y);
            Assert.True(outline.R > 200 && outline.G < 50 && outline.B < 50);
            Assert.True(fill.R > 150 && fill.R == fill.G && fill.G == fill.B);
        }
    }
}
