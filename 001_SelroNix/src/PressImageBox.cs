/*
 * Gives a PictureBox three looks driven by the mouse: HoverImage while the pointer moves over it
 * with no press, PressedImage from button-down, and ReleasedImage after button-up or on leave. The
 * _isPressed flag links the handlers. While it is set, OnMouseMove switches between the pressed
 * and released image by whether the pointer is inside the control, and OnMouseLeave makes no
 * change. Each image swap is followed by Invalidate so the control repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Image = System.Drawing.Image;

// ReSharper disable once CheckNamespace
public class PressImageBox : PictureBox
{
    /// <summary>
    /// Set on mouse-down and cleared on mouse-up; while true, leave and move events follow press
    /// rules instead of hover rules.
    /// </summary>
    private bool _isPressed;
    private Image _releasedImage;

    public Image ReleasedImage
    {
        get => _releasedImage;
        set => _releasedImage = value;
    }

    private IContainer _components;
    private Image _hoverImage;

    public Image HoverImage
    {
        get => _hoverImage;
        set => _hoverImage = value;
    }

    private Image _pressedImage;

    public Image PressedImage
    {
        get => _pressedImage;
        set => _pressedImage = value;
    }

    public PressImageBox()
    {
        InitializeComponent();
    }

    public PressImageBox(IContainer container)
    {
        // Adds the control to the container first, so the container's disposal also disposes it.
        container.Add(this);
        InitializeComponent();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        Image = PressedImage;
        _isPressed = true;

        Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        Image = ReleasedImage;
        _isPressed = false;

        Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);

        // A pressed control keeps its current image when the pointer leaves; the move handler
        // manages it until release.
        if (_isPressed)
        {
            return;
        }
        Image = ReleasedImage;

        Invalidate();
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (_isPressed)
        {
            // Bounds are exclusive on Right and Bottom, so a point one pixel past the last column
            // or row (e.g. X == Width) counts as outside.
            var bounds = new Rectangle(0, 0, Width, Height);
            // Defaults to the released look and switches back to pressed only if the pointer is
            // still inside the bounds.
            Image = ReleasedImage;
            if (e.X >= bounds.Left && e.X < bounds.Right && e.Y >= bounds.Top && e.Y < bounds.Bottom)
            {
                Image = PressedImage;
            }

            // Keeps mouse capture during the press, so move and up events still arrive after the
            // pointer leaves the control.
            Capture = true;

            Invalidate();
        }
        else
        {
            // This check skips reassigning the image and repainting on every move once the hover
            // image is already shown.
            if (Image != HoverImage)
            {
                Image = HoverImage;

                Invalidate();
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        _components = new Container();
    }
}
