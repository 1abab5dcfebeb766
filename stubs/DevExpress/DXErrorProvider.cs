// Stand-in for the DevExpress DXErrorProvider (not served): a WinForms ErrorProvider whose error
// on an editor stays until SetError clears it with an empty text or ClearErrors clears them all.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class DXErrorProvider : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, string> _errors = new Dictionary<Control, string>();
        private readonly ErrorProvider _provider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };

        public DXErrorProvider() { }

        public DXErrorProvider(IContainer container) { container.Add(this); }

        public ContainerControl ContainerControl { get { return _provider.ContainerControl; } set { _provider.ContainerControl = value; } }

        public object DataSource { get; set; }

        public bool HasErrors { get { return _errors.Count > 0; } }

        public void BeginInit() { }

        public void EndInit() { }

        public string GetError(Control control)
        {
            string error;
            return _errors.TryGetValue(control, out error) ? error : string.Empty;
        }

        /// <summary>
        /// An empty text clears the error.
        /// </summary>
        public void SetError(Control control, string errorText)
        {
            if (string.IsNullOrEmpty(errorText))
            {
                _errors.Remove(control);
            }
            else
            {
                _errors[control] = errorText;
            }
            _provider.SetError(control, errorText);
        }

        public void ClearErrors()
        {
            _errors.Clear();
            _provider.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _provider.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
