// Stand-in for the DevExpress XtraBars (not served): a bar manager whose bars show their items as
// WinForms tool strips in the form's dock controls; a click on an item raises its ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { Top, Bottom }

    public enum BarCanDockStyle { Bottom }

    public enum BarItemPaintStyle { CaptionGlyph }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// These event arguments carry nothing, whereas DevExpress's ItemClickEventArgs give the
    /// clicked Item and Link.
    /// </summary>
    public class ItemClickEventArgs : EventArgs { }

    public class BarItem : Component
    {
        public string Caption { get; set; }

        public int Id { get; set; }

        public int ImageIndex { get; set; }

        public int ImageIndexDisabled { get; set; }

        public string Name { get; set; }

        public BarItemPaintStyle PaintStyle { get; set; }

        public event ItemClickEventHandler ItemClick;

        internal void OnItemClick() { ItemClick?.Invoke(this, new ItemClickEventArgs()); }
    }

    public class BarButtonItem : BarItem { }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }

        public BarItem Item { get; private set; }
    }

    public class OptionsBar
    {
        public bool AllowQuickCustomization { get; set; }

        public bool DrawDragBorder { get; set; }

        public bool UseWholeRow { get; set; }
    }

    public class Bar
    {
        public string BarName { get; set; }

        public BarCanDockStyle CanDockStyle { get; set; }

        public int DockCol { get; set; }

        public int DockRow { get; set; }

        public BarDockStyle DockStyle { get; set; }

        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();

        public OptionsBar OptionsBar { get; } = new OptionsBar();

        public string Text { get; set; }
    }

    public class BarDockControl : Control { }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container) { container.Add(this); }

        public List<Bar> Bars { get; } = new List<Bar>();

        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();

        public Control Form { get; set; }

        public ImageList Images { get; set; }

        public List<BarItem> Items { get; } = new List<BarItem>();

        public int MaxItemId { get; set; }

        public Bar StatusBar { get; set; }

        public void BeginInit() { }

        /// <summary>
        /// Puts each bar, as a tool strip, into the dock control on its side.
        /// </summary>
        public void EndInit()
        {
            foreach (var bar in Bars)
            {
                var dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
                var dockControl = DockControls.Find(d => d.Dock == dock);
                // A bar whose side has no matching control in DockControls is dropped here,
                // whereas DevExpress's BarManager places bars in dock controls it manages itself.
                if (dockControl == null)
                {
                    continue;
                }
                var strip = bar == StatusBar ? new StatusStrip() : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                strip.Dock = DockStyle.Fill;
                strip.ImageList = Images;
                strip.Text = bar.Text;
                foreach (var link in bar.LinksPersistInfo)
                {
                    var item = link.Item;
                    // Only the caption, name and image index reach the button. ImageIndexDisabled,
                    // PaintStyle and the OptionsBar settings are not used, whereas DevExpress
                    // draws from them.
                    var button = new ToolStripButton(item.Caption) { Name = item.Name, ImageIndex = item.ImageIndex, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
                    button.Click += (s, e) => item.OnItemClick();
                    strip.Items.Add(button);
                }
                dockControl.Controls.Add(strip);
            }
        }
    }
}
