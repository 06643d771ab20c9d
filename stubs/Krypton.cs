// Stand-in for Krypton Toolkit (ComponentFactory.Krypton.Toolkit), which is not to be had here.
// Plain WinForms controls with only the members that MForm uses; palettes are not drawn.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
	public enum PaletteMode
	{
		ProfessionalSystem
	}

	public enum LabelStyle
	{
		BoldControl
	}

	/// <summary>
	/// The text a Krypton control shows: Text on buttons and labels, Heading on a group box.
	/// </summary>
	public class ControlValues
	{
		private readonly Control owner;

		public ControlValues(Control owner)
		{
			this.owner = owner;
		}

		public string Text
		{
			get { return owner.Text; }
			set { owner.Text = value; }
		}

		public string Heading
		{
			get { return owner.Text; }
			set { owner.Text = value; }
		}
	}

	public class KryptonForm : Form
	{
		public PaletteMode PaletteMode { get; set; }
	}

	public class KryptonPanel : Panel, ISupportInitialize
	{
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class KryptonGroupBox : GroupBox, ISupportInitialize
	{
		public KryptonGroupBox()
		{
			Panel = new KryptonPanel();
			Panel.Dock = DockStyle.Fill;
			Controls.Add(Panel);
			Values = new ControlValues(this);
		}

		/// <summary>
		/// Holds the group's controls, below the heading.
		/// </summary>
		public KryptonPanel Panel { get; private set; }

		public ControlValues Values { get; private set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class KryptonButton : Button
	{
		public KryptonButton()
		{
			Values = new ControlValues(this);
		}

		public ControlValues Values { get; private set; }
	}

	public class KryptonLabel : Label
	{
		private LabelStyle labelStyle;

		public KryptonLabel()
		{
			AutoSize = true;
			BackColor = Color.Transparent;
			Values = new ControlValues(this);
		}

		public ControlValues Values { get; private set; }

		public LabelStyle LabelStyle
		{
			get { return labelStyle; }
			set
			{
				labelStyle = value;
				Font = new Font(Font, FontStyle.Bold);
			}
		}
	}

	public class KryptonTextBox : TextBox
	{
	}

	public class KryptonNumericUpDown : NumericUpDown
	{
	}
}
