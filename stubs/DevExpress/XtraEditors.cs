// Stand-in for the DevExpress XtraEditors (not served): the form, group, label, button and the
// text, spin and lookup editors, as plain WinForms controls. Each editor hosts a TextBoxMaskBox
// and binds through EditValue.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form { }

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
    }

    public class SimpleButton : Button { }

    public class GroupControl : Panel, ISupportInitialize
    {
        public GroupControl() { SetStyle(ControlStyles.ResizeRedraw, true); }

        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        public void BeginInit() { }

        public void EndInit() { }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <summary>
        /// A border and a caption band at the top, where the designer leaves room for it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var font = AppearanceCaption.Options.UseFont && AppearanceCaption.Font != null ? AppearanceCaption.Font : Font;
            // The caption band is a fixed 22 pixels and the frame a plain line whatever the font,
            // whereas DevExpress sizes and draws the caption from its skin.
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, 0, 0, Width, 22);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text, font, new Point(6, 4), ForeColor);
        }
    }

    public class TextBoxMaskBox : TextBox { }

    public abstract class BaseEdit : Control
    {
        private object _editValue;
        private bool _fromText;

        /// <summary>
        /// The editor writes its bindings itself, in DoValidate, and writes null when it has no
        /// value; WinForms' own push on validation would write DBNull.
        /// </summary>
        protected BaseEdit()
        {
            DataBindings.CollectionChanged += (s, e) =>
            {
                var binding = e.Element as Binding;
                if (e.Action == CollectionChangeAction.Add && binding != null)
                {
                    binding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
                    binding.DataSourceNullValue = null;
                }
            };
        }

        [Bindable(true)]
        public virtual object EditValue
        {
            get { return _editValue; }
            set
            {
                value = value is DBNull ? null : value;
                if (Equals(_editValue, value))
                {
                    return;
                }
                _editValue = value;
                if (!_fromText)
                {
                    ShowEditValue();
                }
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        /// <summary>
        /// Takes a value the user typed without rewriting the text being typed.
        /// </summary>
        protected void SetEditValueFromText(object value)
        {
            _fromText = true;
            try { EditValue = value; }
            finally { _fromText = false; }
        }

        protected abstract void ShowEditValue();

        /// <summary>
        /// Validates the editor and pushes its value into its data bindings.
        /// </summary>
        public virtual bool DoValidate()
        {
            var e = new CancelEventArgs();
            OnValidating(e);
            if (e.Cancel)
            {
                return false;
            }
            foreach (Binding binding in DataBindings)
            {
                binding.WriteValue();
            }
            OnValidated(EventArgs.Empty);
            return true;
        }
    }

    public class TextEdit : BaseEdit
    {
        private static readonly ToolTip _toolTip = new ToolTip();
        private bool _showing;

        public TextEdit()
        {
            MaskBox = new TextBoxMaskBox { Dock = DockStyle.Fill };
            Controls.Add(MaskBox);
            Properties = CreateProperties();
            Properties.Box = MaskBox;
            MaskBox.TextChanged += (s, e) => { if (!_showing) OnTextEdited(MaskBox.Text); };
            MaskBox.Validated += (s, e) => DoValidate();
        }

        protected override Size DefaultSize { get { return new Size(100, 20); } }

        public TextBoxMaskBox MaskBox { get; private set; }

        public RepositoryItemTextEdit Properties { get; private set; }

        public override string Text { get { return MaskBox.Text; } set { MaskBox.Text = value; } }

        public string ToolTip { get { return _toolTip.GetToolTip(MaskBox); } set { _toolTip.SetToolTip(MaskBox, value); } }

        protected virtual RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTextEdit(); }

        protected virtual void OnTextEdited(string text) { SetEditValueFromText(text); }

        protected override void ShowEditValue() { ShowText(Convert.ToString(EditValue)); }

        protected void ShowText(string text)
        {
            _showing = true;
            try { MaskBox.Text = text; }
            finally { _showing = false; }
        }
    }

    /// <summary>
    /// Its value is a decimal, whole when IsFloatValue is false.
    /// </summary>
    public class SpinEdit : TextEdit
    {
        /// <summary>
        /// No spin buttons are shown and no minimum, maximum or increment is kept, so the value
        /// changes only by typing, unlike DevExpress's SpinEdit.
        /// </summary>
        public SpinEdit()
        {
            EditValue = 0m;
        }

        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }

        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = Round(value == null || value is DBNull ? 0m : Convert.ToDecimal(value)); }
        }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemSpinEdit(); }

        protected override void OnTextEdited(string text)
        {
            decimal value;
            if (decimal.TryParse(text, out value))
            {
                SetEditValueFromText(value);
            }
        }

        public override bool DoValidate()
        {
            ShowEditValue();
            return base.DoValidate();
        }

        private decimal Round(decimal value) { return Properties == null || Properties.IsFloatValue ? value : decimal.Truncate(value); }
    }

    /// <summary>
    /// Its value is the ValueMember of a DataSource row, shown by DisplayMember; the button drops
    /// the rows down, and typed text picks the first row that starts with it.
    /// </summary>
    public class LookUpEdit : TextEdit
    {
        private readonly ContextMenuStrip _popup = new ContextMenuStrip();

        public LookUpEdit()
        {
            var button = new Button { Dock = DockStyle.Right, Width = 20, Text = "v", TabStop = false };
            button.Click += (s, e) => ShowPopup();
            Controls.Add(button);
        }

        public new RepositoryItemLookUpEdit Properties { get { return (RepositoryItemLookUpEdit)base.Properties; } }

        private IEnumerable Rows { get { return Properties.DataSource as IEnumerable ?? new object[0]; } }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemLookUpEdit(); }

        /// <summary>
        /// Typing changes no value until validation and nothing is completed while typing, unlike
        /// DevExpress with SearchMode.AutoComplete, which fills in the matching text as the user
        /// types.
        /// </summary>
        protected override void OnTextEdited(string text) { }

        protected override void ShowEditValue()
        {
            var row = Rows.Cast<object>().FirstOrDefault(r => Equals(Field(r, Properties.ValueMember), EditValue));
            ShowText(row == null ? Properties.NullText : Convert.ToString(Field(row, Properties.DisplayMember)));
        }

        /// <summary>
        /// Rows drop down as a context menu with one item per row and its column values joined by
        /// two spaces, with no headers. DevExpress shows a grid popup with column headers,
        /// resizable when PopupSizeable is set.
        /// </summary>
        public void ShowPopup()
        {
            _popup.Items.Clear();
            foreach (var row in Rows)
            {
                var columns = Properties.Columns.Select(c => Convert.ToString(Field(row, c.FieldName)));
                var text = Properties.Columns.Count > 0 ? string.Join("  ", columns) : Convert.ToString(Field(row, Properties.DisplayMember));
                var value = Field(row, Properties.ValueMember);
                _popup.Items.Add(text, null, (s, e) => { EditValue = value; DoValidate(); });
            }
            _popup.Show(this, 0, Height);
        }

        public override bool DoValidate()
        {
            var text = MaskBox.Text.Trim();
            var column = Properties.AutoSearchColumnIndex < Properties.Columns.Count ? Properties.Columns[Properties.AutoSearchColumnIndex].FieldName : Properties.DisplayMember;
            var row = Rows.Cast<object>().FirstOrDefault(r => Convert.ToString(Field(r, column)).StartsWith(text, StringComparison.CurrentCultureIgnoreCase));
            if (text.Length == 0 && Properties.AllowNullInput != DefaultBoolean.False)
            {
                EditValue = null;
            }
            else if (text.Length > 0 && row != null)
            {
                EditValue = Field(row, Properties.ValueMember);
            }
            ShowEditValue();
            return base.DoValidate();
        }

        private static object Field(object row, string name)
        {
            return string.IsNullOrEmpty(name) ? row : TypeDescriptor.GetProperties(row)[name].GetValue(row);
        }
    }
}
