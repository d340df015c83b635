/*
 * Covers the whole virtual screen with a borderless, topmost, semi-transparent black window so the
 * user can drag out a rectangle with the left mouse button. Mouse-down records the start,
 * mouse-move updates the end and repaints, and mouse-up stores the normalized rectangle in
 * SelectedRect, sets DialogResult to OK and closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class CaptureRectForm : Form
{
    /// <summary>
    /// Both points are kept in virtual-screen coordinates (client position plus desktopBounds
    /// offset); with a monitor left of the primary one, Left is negative, so client X 100 becomes
    /// Left + 100.
    /// </summary>
    Point startPoint, currentPoint;
    Rectangle desktopBounds;
    public Rectangle SelectedRect { get; private set; }
    private bool dragging = false;

    public CaptureRectForm()
    {
        // 仮想スクリーン全体を取得
        desktopBounds = GetVirtualScreenBounds();

        FormBorderStyle = FormBorderStyle.None;
        // Manual placement is needed so the Location set below is honored.
        StartPosition = FormStartPosition.Manual;
        // マルチディスプレイ全体を覆うように
        this.Location = desktopBounds.Location;
        this.Size = desktopBounds.Size;
        Opacity = 0.7;
        this.BackColor = Color.Black;
        TopMost = true;
        this.DoubleBuffered = true;
        this.Cursor = Cursors.Cross;
    }

    // Windowsの仮想スクリーン（全画面領域）を取得
    private Rectangle GetVirtualScreenBounds()
    {
        return new Rectangle(
            SystemInformation.VirtualScreen.Left,
            SystemInformation.VirtualScreen.Top,
            SystemInformation.VirtualScreen.Width,
            SystemInformation.VirtualScreen.Height);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            // 画面全体の座標系に合わせる
            startPoint = new Point(e.X + desktopBounds.Left, e.Y + desktopBounds.Top);
            dragging = true;
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (dragging)
        {
            currentPoint = new Point(e.X + desktopBounds.Left, e.Y + desktopBounds.Top);
            this.Invalidate();
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (dragging)
        {
            dragging = false;
            // Set here too, so a click released without any mouse move still yields a valid end
            // point.
            currentPoint = new Point(e.X + desktopBounds.Left, e.Y + desktopBounds.Top);
            // SelectedRect is in virtual-screen coordinates, not form-client coordinates.
            SelectedRect = GetRect(startPoint, currentPoint);
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (dragging)
        {
            // 描画するときは、仮想スクリーン座標を左上端に合わせてオフセット
            Rectangle rect = GetRect(
                new Point(startPoint.X - desktopBounds.Left, startPoint.Y - desktopBounds.Top),
                new Point(currentPoint.X - desktopBounds.Left, currentPoint.Y - desktopBounds.Top)
            );
            using (Pen pen = new Pen(Color.Red, 2))
            {
                e.Graphics.DrawRectangle(pen, rect);
            }
            using (Brush brush = new SolidBrush(Color.FromArgb(200, Color.White)))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
        }
    }

    /// <summary>
    /// Normalizes any drag direction: points (50,80) and (10,20) give x 10, y 20, width 40, height
    /// 60; a click without movement gives zero size.
    /// </summary>
    private Rectangle GetRect(Point p1, Point p2)
    {
        int x = Math.Min(p1.X, p2.X);
        int y = Math.Min(p1.Y, p2.Y);
        int width = Math.Abs(p1.X - p2.X);
        int height = Math.Abs(p1.Y - p2.Y);
        return new Rectangle(x, y, width, height);
    }
}
