/*
 * Draws a tab control whose tab headers are painted by the control itself. It paints a white
 * header band with a two-line rule under it, colored fills for the selected and hovered tabs, and
 * each tab's text and icon. Mouse moves ask the native control which tab is under the pointer and
 * store the answer in HoverIndex, whose setter triggers a repaint. Both paint passes read
 * HoverIndex and SelectedIndex, and the selected tab wins over the hovered one. Font changes are
 * also sent to the native window so that the sizes GetTabRect reports follow the managed Font.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class FlatTabControl : TabControl
{
    private const int WM_SETFONT = 0x30;
    private const int WM_FONTCHANGE = 0x1D;
    /// <summary>
    /// TCM_HITTEST returns the index of the tab under the given point, or -1 when no tab is there.
    /// </summary>
    private const int TCM_HITTEST = 0x130D;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TabHitTestInfo lParam);

    private int _hoverIndex = -1;
    private readonly Color _hoverColor = ColorTranslator.FromHtml(App.Strings.ResourceStrings.Text01());
    private readonly Color _selectedColor = ColorTranslator.FromHtml(App.Strings.ResourceStrings.Text02());

    private int HoverIndex
    {
        get { return _hoverIndex; }
        set
        {
            // Repainting only on a real change keeps a mouse move that stays on the same tab from
            // invalidating the whole control.
            if (_hoverIndex != value)
            {
                _hoverIndex = value;
                this.Invalidate();
            }
        }
    }

    public FlatTabControl()
    {
        // UserPaint sends all drawing through OnPaintBackground and OnPaint, and double buffering
        // with AllPaintingInWmPaint avoids flicker.
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    protected override void OnCreateControl()
    {
        base.OnCreateControl();
        // Sends the initial font to the native window once it exists, since OnFontChanged pushes
        // the font through the handle.
        OnFontChanged(EventArgs.Empty);
    }
    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        IntPtr hFont = this.Font.ToHfont();
        // WM_SETFONT with a nonzero lParam makes the control adopt the font and redraw.
        SendMessage(this.Handle, WM_SETFONT, hFont, new IntPtr(-1));
        SendMessage(this.Handle, WM_FONTCHANGE, IntPtr.Zero, IntPtr.Zero);
        this.UpdateStyles();
    }
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        // The struct is passed by ref so the control can write the hit flags back into it.
        TabHitTestInfo hitTestInfo = new TabHitTestInfo(e.X, e.Y);
        HoverIndex = SendMessage(this.Handle, TCM_HITTEST, IntPtr.Zero, ref hitTestInfo);
    }
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        HoverIndex = -1;
    }
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        base.OnPaintBackground(e);
        // Without tab pages there is no tab to size the header band by.
        if (TabCount == 0)
        {
            return;
        }
        // The header band runs from the top edge to the bottom of the first tab. A first tab at
        // Y=2 with Height=20 gives a band 22 pixels tall, a dim gray line at y=20 and a light line
        // at y=21.
        Rectangle firstTab = GetTabRect(0);
        using (Region headerRegion = new Region(new Rectangle(0, 0, this.Width, firstTab.Height + firstTab.Y)))
        {
            e.Graphics.FillRegion(Brushes.White, headerRegion);
        }
        e.Graphics.DrawLine(Pens.DimGray, 0, firstTab.Height + firstTab.Y - 2, this.Width, firstTab.Height + firstTab.Y - 2);
        e.Graphics.DrawLine(Pens.WhiteSmoke, 0, firstTab.Height + firstTab.Y - 1, this.Width, firstTab.Height + firstTab.Y - 1);
        for (int index = 0; index < TabCount; index++)
        {
            PaintTabBackground(e.Graphics, index);
        }
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        for (int index = 0; index < TabCount; index++)
        {
            PaintTabContent(e.Graphics, index);
        }
    }

    private void PaintTabBackground(Graphics graphics, int index)
    {
        Color backColor = Color.White;
        Rectangle tabRect = GetTabRect(index);
        // The fill is stretched up to the top edge and shortened to end just above the rule. With
        // Y=2 and Height=20 it becomes Y=0, Height=20, covering rows 0 to 19 and leaving the lines
        // at 20 and 21 visible.
        int top = tabRect.Y;
        tabRect.Y = 0;
        tabRect.Height += top - 2;
        if (index == SelectedIndex)
        {
            backColor = _selectedColor;
        }
        else if (index == HoverIndex)
        {
            backColor = _hoverColor;
            // A hovered tab that is not selected is narrowed by 2 pixels on each side, so only the
            // selected fill spans the full tab width.
            tabRect.X += 2;
            tabRect.Width -= 4;
        }
        using (Brush brush = new SolidBrush(backColor))
        {
            graphics.FillRectangle(brush, tabRect);
        }
    }
    private void PaintTabContent(Graphics graphics, int index)
    {
        bool vertical = Alignment == TabAlignment.Left || Alignment == TabAlignment.Right;
        Image image = null;
        if (ImageList != null)
        {
            TabPage page = TabPages[index];
            if (page.ImageIndex > -1 && page.ImageIndex < ImageList.Images.Count)
            {
                image = ImageList.Images[page.ImageIndex];
            }
            // ImageKey is checked after ImageIndex, so a key found in the list overrides the
            // index.
            if (page.ImageKey.Length > 0 && ImageList.Images.ContainsKey(page.ImageKey))
            {
                image = ImageList.Images[page.ImageKey];
            }
        }
        Rectangle tabRect = GetTabRect(index);
        // Vertical tabs are drawn into a bitmap with width and height swapped, laid out as
        // horizontal content, then rotated back.
        Rectangle bitmapRect = vertical ? new Rectangle(0, 0, tabRect.Height, tabRect.Width) : new Rectangle(Point.Empty, tabRect.Size);
        Rectangle textRect = bitmapRect;
        // The text sits bottom-aligned in a rectangle 4 pixels shorter than the bitmap, and the
        // icon is centered near the top. A 16-pixel icon in an 80-pixel-wide tab lands at x=32,
        // y=2.
        textRect.Height -= 4;
        Color textColor = this.ForeColor;
        Color backColor = Color.White;
        if (index == SelectedIndex)
        {
            backColor = _selectedColor;
        }
        else if (index == HoverIndex)
        {
            backColor = _hoverColor;
        }
        using (Bitmap bitmap = new Bitmap(bitmapRect.Width, bitmapRect.Height))
        {
            using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
            {
                TextRenderer.DrawText(bitmapGraphics, TabPages[index].Text, this.Font, textRect, textColor, backColor, TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter);
                if (image != null)
                {
                    Rectangle imageRect = new Rectangle(0, 0, image.Width, image.Height);
                    imageRect.Offset((bitmapRect.Width - imageRect.Width) / 2, 2);
                    bitmapGraphics.DrawImage(image, imageRect);
                }
            }
            if (vertical)
            {
                // After rotation the bitmap has the tab's own width and height, so DrawImage fills
                // tabRect without distortion.
                bitmap.RotateFlip(Alignment == TabAlignment.Left ? RotateFlipType.Rotate270FlipNone : RotateFlipType.Rotate90FlipNone);
            }
            graphics.DrawImage(bitmap, tabRect);
        }
    }

    /// <summary>
    /// Mirrors the native tab hit-test record: a point followed by a flags field that the control
    /// fills in.
    /// </summary>
    private struct TabHitTestInfo
    {
        public Point Position;
        public HitTestFlags HitFlags;

        public TabHitTestInfo(int x, int y)
        {
            Position = new Point(x, y);
            HitFlags = HitTestFlags.Nowhere;
        }
    }

    [Flags]
    private enum HitTestFlags : int
    {
        Nowhere = 1,
        OnIcon = 2,
        OnLabel = 4,
        OnItem = 6,
    }
}
