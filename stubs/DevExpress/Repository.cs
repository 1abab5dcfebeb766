// Stand-in for the DevExpress editor settings (not served): the Properties of the text, spin and
// lookup editors, and the small types and enums that the designer sets on them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
    /// <summary>
    /// DefaultBoolean has no True member here, unlike DevExpress, where True, False and Default all
    /// exist.
    /// </summary>
    public enum DefaultBoolean { Default, False }

    public class AppearanceObject
    {
        public Font Font { get; set; }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo }

    public enum BestFitMode { None, BestFitResizePopup }

    public enum SearchMode { None, AutoComplete }

    public enum TextEditStyles { Standard }

    public enum EditValueChangedFiringMode { Default }

    public class EditorButton
    {
        /// <summary>
        /// The kind is ignored here, whereas DevExpress's EditorButton keeps it as its Kind.
        /// </summary>
        public EditorButton(ButtonPredefines kind) { }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    public class LookUpColumnInfo
    {
        /// <summary>
        /// The width is dropped here, whereas DevExpress keeps it as the column's Width.
        /// </summary>
        public LookUpColumnInfo(string fieldName, int width)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }

    public class LookUpColumnInfoCollection : List<LookUpColumnInfo> { }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// MaxLength and ReadOnly are those of the editor's text box.
    /// </summary>
    public class RepositoryItemTextEdit : ISupportInitialize
    {
        internal TextBoxMaskBox Box { get; set; }

        /// <summary>
        /// These read and write the hosting editor's text box, so a settings object not attached to
        /// an editor throws on them; DevExpress keeps them on the settings object.
        /// </summary>
        public int MaxLength { get { return Box.MaxLength; } set { Box.MaxLength = value; } }

        public bool ReadOnly { get { return Box.ReadOnly; } set { Box.ReadOnly = value; } }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }

        public TextEditStyles TextEditStyle { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class RepositoryItemSpinEdit : RepositoryItemTextEdit
    {
        public RepositoryItemSpinEdit() { IsFloatValue = true; }

        public bool IsFloatValue { get; set; }

        public Mask.MaskProperties Mask { get; } = new Mask.MaskProperties();
    }

    public class RepositoryItemLookUpEdit : RepositoryItemTextEdit
    {
        /// <summary>
        /// NullText starts empty here, whereas DevExpress's lookup shows "[EditValue is null]" by
        /// default.
        /// </summary>
        public RepositoryItemLookUpEdit() { NullText = ""; }

        public object DataSource { get; set; }

        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();

        public BestFitMode BestFitMode { get; set; }

        public SearchMode SearchMode { get; set; }

        public int AutoSearchColumnIndex { get; set; }

        public Utils.DefaultBoolean AllowNullInput { get; set; }

        public string NullText { get; set; }

        public bool PopupSizeable { get; set; }
    }
}
