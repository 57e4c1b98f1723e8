/*
 * Edits a two-color gradient, its width in pixels, a third color for points in the set and an
 * apply-to-all flag, and sends each change to the parent FormMain at once. m_color holds the
 * gradient ends at indexes 0 and 1 and the set color at 2, while the m_save fields keep the
 * starting values. Color pickers, the swap button, the width box, dragging the marker on the
 * strip, Apply and the Shown event all end in SetGradient, which redraws the strip, syncs the
 * width box and calls SetGradientPalette. Cancel sends the saved values back before closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Mandelbrot {
  public class FormGradientColorEditor : Form {
    private Color[]        m_color;
    private Bitmap[]       m_colorImage = null;
    private Bitmap         m_gradientImage;
    private int            m_gradientWidth;
    private bool           m_useSetColorForAllPalettes;

    private Color[]        m_saveColor;
    private int            m_saveGradientWidth;
    private bool           m_saveUseSetColorForAllPalettes;

    private int            m_maxGradientWidth;

    private FormMain       m_parentForm;

    /// <summary>
    /// Draggable marker drawn on the strip at x = m_gradientWidth; the mouse handlers grab and
    /// release it.
    /// </summary>
    private Vertex         m_gradWidthVertex;
    /// <summary>
    /// False while code writes the width box, so NudGradientWidth_ValueChanged ignores that change;
    /// it also starts false, so box changes before the first SetNudGradientWidth are ignored.
    /// </summary>
    private bool           m_isNudGradientWidthChangedByUser;
    private ColorDialog    ColorDialog1;
    private PictureBox     PicColor1;
    private PictureBox     PicColor2;
    private Button         BtnOK;
    private Button         BtnCancel;
    private PictureBox     PicGradient;
    private Button         BtnSwitch;
    private System.Windows.Forms.Label     label1;
    private NumericUpDown  NudGradientWidth;
    private Button         BtnApply;
    private PictureBox     PicSetColor;
    private Label          label2;
    private CheckBox       ChkUseSetColorForAllPalettes;

    public Color GradientColor1 => m_color[0];

    public Color GradientColor2 => m_color[1];

    public int GradientWidth => m_gradientWidth;

    private System.ComponentModel.IContainer components = null;

    public FormGradientColorEditor(Color color1, Color color2, int gradientWidth, Color setColor, bool useSetColorForAllPalettes, FormMain parentForm) {
      InitializeComponent();
      
      const int maxGradientWidth = 1025;
      // The strip is 3 pixels wider than the largest width, 1028 for 1025, and m_maxGradientWidth
      // is read back from it below.
      PicGradient.Width = maxGradientWidth + 3;
      int chromeHt = this.Height - this.ClientRectangle.Height;
      this.Width = maxGradientWidth + 4 * PicGradient.Left;
      // Height is the window chrome plus the Cancel button's bottom plus a bottom margin equal to
      // the strip's top margin.
      this.Height = chromeHt + this.BtnCancel.Bottom + this.PicGradient.Top;
      // Shifts the three buttons so Cancel's right edge lines up with the strip's; with the
      // designer sizes the strip's right becomes 12 + 1028 = 1040 and Cancel's is 971 + 75 = 1046,
      // so all three move left by 6.
      int rtMove = PicGradient.Right - BtnCancel.Right;
      BtnApply.Left += rtMove;
      BtnCancel.Left += rtMove;
      BtnOK.Left += rtMove;

      m_parentForm = parentForm;
      m_color = new Color[] { color1, color2, setColor };
      m_saveColor = new Color[] { color1, color2, setColor };

      m_useSetColorForAllPalettes = useSetColorForAllPalettes;
      m_saveUseSetColorForAllPalettes = useSetColorForAllPalettes;
      m_maxGradientWidth = PicGradient.Width - 3;
      // A larger incoming width is cut to 1025, so the saved width that Cancel restores is the
      // capped one.
      m_gradientWidth = Math.Min(gradientWidth, m_maxGradientWidth);
      m_saveGradientWidth = m_gradientWidth;
      this.NudGradientWidth.Maximum = m_maxGradientWidth;

      m_gradWidthVertex = new Vertex();
      m_colorImage = new Bitmap[3];
      m_colorImage[0] = new Bitmap(PicColor1.Width, PicColor1.Height);
      m_colorImage[1] = new Bitmap(PicColor2.Width, PicColor2.Height);
      m_colorImage[2] = new Bitmap(PicSetColor.Width, PicSetColor.Height);

      m_gradientImage = new Bitmap(PicGradient.Width, PicGradient.Height);
      this.SetPic(colorNum: 1);
      this.SetPic(colorNum: 2);
      this.SetPic(colorNum: 3);
      ChkUseSetColorForAllPalettes.Checked = useSetColorForAllPalettes;
    } // FormGradientColorEditor

    /// <summary>
    /// colorNum is 1-based: 1 and 2 are the gradient ends, 3 the set color; each call fills that
    /// bitmap with its color and assigns it to the matching picture box.
    /// </summary>
    private void SetPic(int colorNum) {
      using (Graphics g = Graphics.FromImage(m_colorImage[colorNum - 1])) {
        g.Clear(m_color[colorNum - 1]);
      }

      if (colorNum == 1) PicColor1.Image = m_colorImage[0];
      else if (colorNum == 2) PicColor2.Image = m_colorImage[1];
      else PicSetColor.Image = m_colorImage[2];
    } // SetPic

    private void SetGradient() {
      Graphics g = Graphics.FromImage(m_gradientImage);
      g.Clear(Color.Black);

      // With the 1028-pixel strip this is 1025, so columns 1 through 1024 each get one vertical
      // line and column 0 stays black from the Clear.
      int maxX = Math.Min(PicGradient.Width, 1024+1);
      int maxY = PicGradient.Height;
      for (int x = 1; x < maxX; x++) {
        Color gradientColor = Utility.GetGradientColor(m_color[0], m_color[1], x, m_gradientWidth);

        using (Pen pen = new Pen(gradientColor, 1)) {
          g.DrawLine(pen,
                     new Point(x, 0),
                     new Point(x, maxY));
        }
      }

      // The marker sits at x equal to the width and halfway down the strip, y = 11 for its height
      // of 23.
      m_gradWidthVertex.SetRectangle(new Point(m_gradientWidth, maxY / 2));
      m_gradWidthVertex.Draw(g);
      g.Dispose();
      SetNudGradientWidth();
      PicGradient.Image = m_gradientImage;

      // The wait cursor is turned off on the parent only for the palette update and turned back on
      // after it.
      m_parentForm.AllowWaitCursor = false;
      m_parentForm.SetGradientPalette(m_color[0], m_color[1], m_color[2], m_gradientWidth, m_useSetColorForAllPalettes);
      m_parentForm.AllowWaitCursor = true;
    } // SetGradient

    private void SetNudGradientWidth() {
      m_isNudGradientWidthChangedByUser = false;
      // Writes the text of the box's child control at index 1 instead of setting Value, with the
      // flag cleared so a resulting ValueChanged does not call SetGradient again.
      this.NudGradientWidth.Controls[1].Text = m_gradientWidth.ToString();
      m_isNudGradientWidthChangedByUser = true;
    } // SetNudGradientWidth

    /// <summary>
    /// Only an OK from the color dialog changes the color; a cancel leaves the swatch and gradient
    /// untouched.
    /// </summary>
    private void PickColor(int colorNum) {
      ColorDialog1.Color = m_color[colorNum - 1];
      DialogResult result = ColorDialog1.ShowDialog();
      if (result == DialogResult.OK) {
        m_color[colorNum - 1] = ColorDialog1.Color;
        this.SetPic(colorNum);
        this.SetGradient();
      }
    } // PickColor

    private void PicGradient_MouseDown(object sender, MouseEventArgs e) {
      Point mousePoint = new Point(e.X, e.Y);

      if (m_gradWidthVertex.IsVisible(mousePoint)) {
        m_gradWidthVertex.Grab();
        Cursor = Cursors.VSplit;
      }
    } // PicGradient_MouseDown

    private void PicGradient_MouseMove(object sender, MouseEventArgs e) {
      Point mousePoint = new Point(e.X, e.Y);
      if (m_gradWidthVertex.IsGrabbed) {
        // While dragging, the mouse x goes through Utility.GetValueBetween with bounds 1 and
        // m_maxGradientWidth, and every move redraws the strip and pushes the palette.
        m_gradientWidth = Utility.GetValueBetween(e.X, 1, m_maxGradientWidth);
        SetGradient();
        if (Cursor != Cursors.VSplit) Cursor = Cursors.VSplit;
      }
      else {
        if (m_gradWidthVertex.IsVisible(mousePoint)) {
          if (Cursor != Cursors.VSplit) {
            Cursor = Cursors.VSplit;
          }
        }
        else {
          Cursor = Cursors.Default;
        }
      }
    } // PicGradient_MouseMove

    private void PicGradient_MouseUp(object sender, MouseEventArgs e) {
      if (m_gradWidthVertex.IsGrabbed) {
        m_gradWidthVertex.Release();
        Cursor = Cursors.Default;
      }
    } // PicGradient_MouseUp

    private void BtnOK_Click(object sender, EventArgs e) {
      // Close is skipped while the width box has focus, so Enter pressed there through
      // AcceptButton does not close the form from this handler.
      if (!this.NudGradientWidth.Focused) {
        Close();
      }
    } // BtnOK_Click

    private void BtnCancel_Click(object sender, EventArgs e) {
      // Restores the palette the form opened with, undoing every live change that SetGradient
      // sent.
      m_parentForm.SetGradientPalette(m_saveColor[0], m_saveColor[1], m_saveColor[2], m_saveGradientWidth, m_saveUseSetColorForAllPalettes);
      Close();
    } // BtnCancel_Click

    private void BtnSwitch_Click(object sender, EventArgs e) {
      // Only the two gradient ends trade places; the set color at index 2 stays.
      Color tmpColor = m_color[0];
      m_color[0] = m_color[1];
      m_color[1] = tmpColor;
      SetPic(colorNum: 1);
      SetPic(colorNum: 2);
      SetGradient();
    } // BtnSwitch_Click

    private void NudGradientWidth_ValueChanged(object sender, EventArgs e) {
      if (m_isNudGradientWidthChangedByUser) {
        m_gradientWidth = (int) NudGradientWidth.Value;
        SetGradient();
      }
    } // NudGradientWidth_ValueChanged

    private void NudGradientWidth_KeyUp(object sender, KeyEventArgs e) {
      // An empty box is first reset to show 1, then Value is read and the gradient redrawn, so
      // each key release in the box calls SetGradient.
      if (this.NudGradientWidth.Controls[1].Text == "") {
        m_gradientWidth = 1;
        SetNudGradientWidth();
      }

      m_gradientWidth = (int) NudGradientWidth.Value;
      SetGradient();
    } // NudGradientWidth_KeyUp

    private void FormGradientColorEditor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      // Each PreviewKeyDown handler here forwards the key to the parent form's handler.
      m_parentForm.HandlePreviewKeyDown(sender, e);
    } // FormGradientColorEditor_PreviewKeyDown

    private void BtnChange1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      m_parentForm.HandlePreviewKeyDown(sender, e);
    }

    private void BtnSwitch_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      m_parentForm.HandlePreviewKeyDown(sender, e);
    }

    private void BtnOK_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      m_parentForm.HandlePreviewKeyDown(sender, e);
    }

    private void BtnCancel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      m_parentForm.HandlePreviewKeyDown(sender, e);
    }

    private void PicColor1_Click(object sender, MouseEventArgs e) {
      PickColor(1);
    }

    private void PicColor2_Click(object sender, EventArgs e) {
      PickColor(2);
    } // PicColor2_Click

    private void BtnApply_Click(object sender, EventArgs e) {
      SetGradient();
    }

    private void FormGradientColorEditor_Shown(object sender, EventArgs e) {
      // The first draw of the strip and the first push of the palette happen here, once the form
      // is shown; before that the strip has no image.
      SetGradient();
    } // FormGradientColorEditor_Shown

    private void ChkUseSetColorForAllPalettes_Click(object sender, EventArgs e) {
      m_useSetColorForAllPalettes = ChkUseSetColorForAllPalettes.Checked;
      SetGradient();
    }

    /// <summary>
    /// Same flow as PickColor for index 2, refreshing the set-color swatch.
    /// </summary>
    private void SetColor_Click(object sender, EventArgs e) {
      ColorDialog1.Color = m_color[2];
      DialogResult result = ColorDialog1.ShowDialog();
      if (result == DialogResult.OK) {
        m_color[2] = ColorDialog1.Color;
        this.SetPic(colorNum: 3);
        this.SetGradient();
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.ColorDialog1 = new System.Windows.Forms.ColorDialog();
      this.PicColor1 = new System.Windows.Forms.PictureBox();
      this.PicColor2 = new System.Windows.Forms.PictureBox();
      this.BtnOK = new System.Windows.Forms.Button();
      this.BtnCancel = new System.Windows.Forms.Button();
      this.PicGradient = new System.Windows.Forms.PictureBox();
      this.BtnSwitch = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.NudGradientWidth = new System.Windows.Forms.NumericUpDown();
      this.BtnApply = new System.Windows.Forms.Button();
      this.PicSetColor = new System.Windows.Forms.PictureBox();
      this.label2 = new System.Windows.Forms.Label();
      this.ChkUseSetColorForAllPalettes = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.PicColor1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.PicColor2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.PicGradient)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.NudGradientWidth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.PicSetColor)).BeginInit();
      this.SuspendLayout();
      // 
      // PicColor1
      // 
      this.PicColor1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.PicColor1.Location = new System.Drawing.Point(12, 43);
      this.PicColor1.Name = "PicColor1";
      this.PicColor1.Size = new System.Drawing.Size(23, 23);
      this.PicColor1.TabIndex = 2;
      this.PicColor1.TabStop = false;
      this.PicColor1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PicColor1_Click);
      // 
      // PicColor2
      // 
      this.PicColor2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.PicColor2.Location = new System.Drawing.Point(94, 43);
      this.PicColor2.Name = "PicColor2";
      this.PicColor2.Size = new System.Drawing.Size(23, 23);
      this.PicColor2.TabIndex = 3;
      this.PicColor2.TabStop = false;
      this.PicColor2.Click += new System.EventHandler(this.PicColor2_Click);
      // 
      // BtnOK
      // 
      this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.BtnOK.Location = new System.Drawing.Point(890, 69);
      this.BtnOK.Name = "BtnOK";
      this.BtnOK.Size = new System.Drawing.Size(75, 26);
      this.BtnOK.TabIndex = 4;
      this.BtnOK.Text = "OK";
      this.BtnOK.UseVisualStyleBackColor = true;
      this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
      this.BtnOK.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.BtnOK_PreviewKeyDown);
      // 
      // BtnCancel
      // 
      this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.BtnCancel.Location = new System.Drawing.Point(971, 69);
      this.BtnCancel.Name = "BtnCancel";
      this.BtnCancel.Size = new System.Drawing.Size(75, 26);
      this.BtnCancel.TabIndex = 5;
      this.BtnCancel.Text = "Cancel";
      this.BtnCancel.UseVisualStyleBackColor = true;
      this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
      this.BtnCancel.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.BtnCancel_PreviewKeyDown);
      // 
      // PicGradient
      // 
      this.PicGradient.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.PicGradient.Location = new System.Drawing.Point(12, 12);
      this.PicGradient.Name = "PicGradient";
      this.PicGradient.Size = new System.Drawing.Size(1034, 23);
      this.PicGradient.TabIndex = 8;
      this.PicGradient.TabStop = false;
      this.PicGradient.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PicGradient_MouseDown);
      this.PicGradient.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PicGradient_MouseMove);
      this.PicGradient.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PicGradient_MouseUp);
      // 
      // BtnSwitch
      // 
      this.BtnSwitch.Location = new System.Drawing.Point(41, 42);
      this.BtnSwitch.Name = "BtnSwitch";
      this.BtnSwitch.Size = new System.Drawing.Size(47, 26);
      this.BtnSwitch.TabIndex = 1;
      this.BtnSwitch.Tag = " ";
      this.BtnSwitch.Text = "< >";
      this.BtnSwitch.UseVisualStyleBackColor = true;
      this.BtnSwitch.Click += new System.EventHandler(this.BtnSwitch_Click);
      this.BtnSwitch.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.BtnSwitch_PreviewKeyDown);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(153, 46);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(349, 17);
      this.label1.TabIndex = 10;
      this.label1.Text = "Drag box to change gradient width or enter value here";
      // 
      // NudGradientWidth
      // 
      this.NudGradientWidth.Location = new System.Drawing.Point(508, 44);
      this.NudGradientWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.NudGradientWidth.Name = "NudGradientWidth";
      this.NudGradientWidth.Size = new System.Drawing.Size(65, 22);
      this.NudGradientWidth.TabIndex = 2;
      this.NudGradientWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NudGradientWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.NudGradientWidth.ValueChanged += new System.EventHandler(this.NudGradientWidth_ValueChanged);
      this.NudGradientWidth.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NudGradientWidth_KeyUp);
      // 
      // BtnApply
      // 
      this.BtnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.BtnApply.Location = new System.Drawing.Point(809, 69);
      this.BtnApply.Name = "BtnApply";
      this.BtnApply.Size = new System.Drawing.Size(75, 26);
      this.BtnApply.TabIndex = 3;
      this.BtnApply.Text = "Apply";
      this.BtnApply.UseVisualStyleBackColor = true;
      this.BtnApply.Click += new System.EventHandler(this.BtnApply_Click);
      // 
      // PicSetColor
      // 
      this.PicSetColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.PicSetColor.Location = new System.Drawing.Point(12, 72);
      this.PicSetColor.Name = "PicSetColor";
      this.PicSetColor.Size = new System.Drawing.Size(23, 23);
      this.PicSetColor.TabIndex = 11;
      this.PicSetColor.TabStop = false;
      this.PicSetColor.Click += new System.EventHandler(this.SetColor_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(41, 78);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(145, 17);
      this.label2.TabIndex = 12;
      this.label2.Text = "Color for Points in Set";
      // 
      // ChkUseSetColorForAllPalettes
      // 
      this.ChkUseSetColorForAllPalettes.AutoSize = true;
      this.ChkUseSetColorForAllPalettes.Location = new System.Drawing.Point(212, 77);
      this.ChkUseSetColorForAllPalettes.Name = "ChkUseSetColorForAllPalettes";
      this.ChkUseSetColorForAllPalettes.Size = new System.Drawing.Size(155, 21);
      this.ChkUseSetColorForAllPalettes.TabIndex = 13;
      this.ChkUseSetColorForAllPalettes.Text = "Apply to All Palettes";
      this.ChkUseSetColorForAllPalettes.UseVisualStyleBackColor = true;
      this.ChkUseSetColorForAllPalettes.Click += new System.EventHandler(this.ChkUseSetColorForAllPalettes_Click);
      // 
      // FormGradientColorEditor
      // 
      this.AcceptButton = this.BtnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.BtnCancel;
      this.ClientSize = new System.Drawing.Size(1058, 106);
      this.Controls.Add(this.ChkUseSetColorForAllPalettes);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.PicSetColor);
      this.Controls.Add(this.BtnApply);
      this.Controls.Add(this.NudGradientWidth);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.BtnSwitch);
      this.Controls.Add(this.PicGradient);
      this.Controls.Add(this.BtnCancel);
      this.Controls.Add(this.BtnOK);
      this.Controls.Add(this.PicColor2);
      this.Controls.Add(this.PicColor1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormGradientColorEditor";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Gradient Color Editor (Palette 1)";
      this.TopMost = true;
      this.Shown += new System.EventHandler(this.FormGradientColorEditor_Shown);
      this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.FormGradientColorEditor_PreviewKeyDown);
      ((System.ComponentModel.ISupportInitialize)(this.PicColor1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.PicColor2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.PicGradient)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.NudGradientWidth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.PicSetColor)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
