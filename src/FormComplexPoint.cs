/*
 * Dialog that shows a complex number as two text fields, lets the user edit them and pick one of
 * two radio options, and returns the parsed value through Number. The constructor builds m_number
 * from the passed value and fills the fields. OK parses them back. The form closes only when both
 * parse, because the OK button's own DialogResult is None and only GetFields sets DialogResult to
 * OK.
 */
using System;
using System.Windows.Forms;

namespace Mandelbrot {
  public class FormComplexPoint : Form {
    private ComplexNumber m_number;

    private TextBox TxtReal;
    private TextBox TxtImaginary;
    private Label label1;
    private Label label2;
    private Button BtnOK;
    private Button BtnCancel;
    private RadioButton RadOrbitStart;
    private RadioButton RadJuliaStart;

    private System.ComponentModel.IContainer components = null;

    public ComplexNumber Number => m_number;

    public bool OrbitStart => this.RadOrbitStart.Checked;

    public bool JuliaStart => this.RadJuliaStart.Checked;

    public FormComplexPoint(ComplexNumber number) {
      InitializeComponent();
      m_number = new ComplexNumber(number);
      SetFields();
      // Orbit Start is selected by default, so OrbitStart is true unless the user switches.
      RadOrbitStart.Checked = true;
    } // FormComplexPoint

    private void GetFields() {
      // The number is set to zero first, and both parts are assigned only after both parse. If
      // either field fails, the dialog stays open for a correction.
      m_number = new ComplexNumber(0.0, 0.0);
      try {
        double real = Convert.ToDouble(TxtReal.Text);
        double imaginary = Convert.ToDouble(TxtImaginary.Text);
        m_number.Real = real;
        m_number.Imaginary = imaginary;
        DialogResult = DialogResult.OK;
      }
      catch { }
    } // GetFields

    private void SetFields() {
      // Fifteen decimal places, so a value such as 0.25 shows as 0.250000000000000.
      const string format = "0.000000000000000";
      TxtReal.Text = m_number.Real.ToString(format);
      TxtImaginary.Text = m_number.Imaginary.ToString(format);
    } // SetFields

    /// <summary>
    /// Wired to OK only. Cancel never reads the fields; callers read Number only after OK.
    /// </summary>
    private void BtnOK_Click(object sender, EventArgs e) {
      GetFields();
    } // BtnOK_Click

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormComplexPoint));
      this.TxtReal = new System.Windows.Forms.TextBox();
      this.TxtImaginary = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.BtnOK = new System.Windows.Forms.Button();
      this.BtnCancel = new System.Windows.Forms.Button();
      this.RadOrbitStart = new System.Windows.Forms.RadioButton();
      this.RadJuliaStart = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // TxtReal
      // 
      this.TxtReal.Location = new System.Drawing.Point(12, 12);
      this.TxtReal.Name = "TxtReal";
      this.TxtReal.Size = new System.Drawing.Size(196, 22);
      this.TxtReal.TabIndex = 0;
      // 
      // TxtImaginary
      // 
      this.TxtImaginary.Location = new System.Drawing.Point(236, 12);
      this.TxtImaginary.Name = "TxtImaginary";
      this.TxtImaginary.Size = new System.Drawing.Size(196, 22);
      this.TxtImaginary.TabIndex = 1;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(214, 17);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(16, 17);
      this.label1.TabIndex = 2;
      this.label1.Text = "+";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(438, 15);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(11, 17);
      this.label2.TabIndex = 3;
      this.label2.Text = "i";
      // 
      // BtnOK
      // 
      this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.None;
      this.BtnOK.Location = new System.Drawing.Point(276, 49);
      this.BtnOK.Name = "BtnOK";
      this.BtnOK.Size = new System.Drawing.Size(75, 23);
      this.BtnOK.TabIndex = 4;
      this.BtnOK.Text = "OK";
      this.BtnOK.UseVisualStyleBackColor = true;
      this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
      // 
      // BtnCancel
      // 
      this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.BtnCancel.Location = new System.Drawing.Point(357, 49);
      this.BtnCancel.Name = "BtnCancel";
      this.BtnCancel.Size = new System.Drawing.Size(75, 23);
      this.BtnCancel.TabIndex = 5;
      this.BtnCancel.Text = "Cancel";
      this.BtnCancel.UseVisualStyleBackColor = true;
      // 
      // RadOrbitStart
      // 
      this.RadOrbitStart.AutoSize = true;
      this.RadOrbitStart.Location = new System.Drawing.Point(13, 41);
      this.RadOrbitStart.Name = "RadOrbitStart";
      this.RadOrbitStart.Size = new System.Drawing.Size(94, 21);
      this.RadOrbitStart.TabIndex = 2;
      this.RadOrbitStart.TabStop = true;
      this.RadOrbitStart.Text = "Orbit Start";
      this.RadOrbitStart.UseVisualStyleBackColor = true;
      // 
      // RadJuliaStart
      // 
      this.RadJuliaStart.AutoSize = true;
      this.RadJuliaStart.Location = new System.Drawing.Point(13, 68);
      this.RadJuliaStart.Name = "RadJuliaStart";
      this.RadJuliaStart.Size = new System.Drawing.Size(92, 21);
      this.RadJuliaStart.TabIndex = 3;
      this.RadJuliaStart.TabStop = true;
      this.RadJuliaStart.Text = "Julia Start";
      this.RadJuliaStart.UseVisualStyleBackColor = true;
      // 
      // FormComplexPoint
      // 
      this.AcceptButton = this.BtnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.CancelButton = this.BtnCancel;
      this.ClientSize = new System.Drawing.Size(462, 106);
      this.Controls.Add(this.RadJuliaStart);
      this.Controls.Add(this.RadOrbitStart);
      this.Controls.Add(this.BtnCancel);
      this.Controls.Add(this.BtnOK);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.TxtImaginary);
      this.Controls.Add(this.TxtReal);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormComplexPoint";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Enter Complex Point";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  } // class FormComplexPoint
} // namespace Mandelbrot
