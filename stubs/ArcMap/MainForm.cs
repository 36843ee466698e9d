// Stand-in for the ArcMap host program: the main window, with the add-in's toolbar built from Config.esriaddinx and a list of the map's layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using AddInButton = ESRI.ArcGIS.Desktop.AddIns.Button;
using AddInComboBox = ESRI.ArcGIS.Desktop.AddIns.ComboBox;

namespace ArcMapStandIn
{
    class MainForm : Form
    {
        static readonly XNamespace Ns = "http://schemas.esri.com/Desktop/AddIns";

        readonly IMxDocument doc;
        readonly ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Top };
        readonly ListBox layerList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        readonly List<AddInButton> buttons = new List<AddInButton>();
        readonly List<(AddInComboBox addIn, ToolStripComboBox box, List<KeyValuePair<int, string>> shown)> combos =
            new List<(AddInComboBox, ToolStripComboBox, List<KeyValuePair<int, string>>)>();
        readonly Timer timer = new Timer { Interval = 500 };
        bool filling;

        public MainForm(IMxDocument doc)
        {
            this.doc = doc;
            Text = "ArcMap stand-in";
            Width = 800;
            Height = 500;
            Controls.Add(layerList);
            Controls.Add(toolStrip);
            LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.esriaddinx"));
            RefreshView();
            timer.Tick += (s, e) => RefreshView();
            timer.Start();
        }

        // Reads the add-in's manifest, creates each toolbar item's class from the library and puts it on the toolbar.
        void LoadAddIn(string configPath)
        {
            XElement addIn = XDocument.Load(configPath).Descendants(Ns + "AddIn").First();
            string nameSpace = (string)addIn.Attribute("namespace") ?? "";
            Assembly library = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(configPath), (string)addIn.Attribute("library")));

            var commands = addIn.Descendants(Ns + "Commands").Elements()
                .Where(e => e.Attribute("id") != null)
                .ToDictionary(e => (string)e.Attribute("id"));
            // Only items whose class is an add-in Button or ComboBox get a toolbar entry; an item
            // of any other kind is still created but left off the toolbar, whereas ArcMap also
            // hosts tools and menus there.
            foreach (XElement item in addIn.Descendants(Ns + "Toolbar").Elements(Ns + "Items").Elements())
            {
                if (!commands.TryGetValue((string)item.Attribute("refID") ?? "", out XElement command)) continue;
                string className = (string)command.Attribute("class");
                Type type = library.GetType(nameSpace + "." + className) ?? library.GetType(className, true);
                object obj = Activator.CreateInstance(type);
                string caption = (string)command.Attribute("caption") ?? className;

                if (obj is AddInButton button)
                {
                    var tsb = new ToolStripButton(caption) { ToolTipText = (string)command.Attribute("tip") ?? caption };
                    tsb.Click += (s, e) => Run(() => button.Click());
                    toolStrip.Items.Add(tsb);
                    buttons.Add(button);
                }
                else if (obj is AddInComboBox combo)
                {
                    var box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = caption };
                    var entry = (combo, box, new List<KeyValuePair<int, string>>());
                    box.SelectedIndexChanged += (s, e) =>
                    {
                        if (filling || box.SelectedIndex < 0) return;
                        Run(() => combo.Select(entry.Item3[box.SelectedIndex].Key));
                    };
                    toolStrip.Items.Add(new ToolStripLabel(caption));
                    toolStrip.Items.Add(box);
                    combos.Add(entry);
                }
            }
        }

        // Called by the timer: lets the add-in items update themselves and shows the map's current layers.
        void RefreshView()
        {
            foreach (AddInButton button in buttons) Run(() => button.Update(), quiet: true);
            foreach (var (combo, box, shown) in combos)
            {
                Run(() => combo.Update(), quiet: true);
                var items = combo.Items.ToList();
                if (!items.SequenceEqual(shown))
                {
                    filling = true;
                    shown.Clear();
                    shown.AddRange(items);
                    box.Items.Clear();
                    foreach (var item in items) box.Items.Add(item.Value);
                    box.SelectedIndex = items.FindIndex(i => i.Value == combo.Value);
                    filling = false;
                }
            }

            IMap map = doc.FocusMap;
            var lines = new List<string>();
            for (int i = 0; i < map.LayerCount; i++)
            {
                ILayer layer = map.get_Layer(i);
                string kind = layer is IFeatureLayer ? "feature" : layer is IRasterLayer ? "raster" : "other";
                lines.Add(layer.Name + "  (" + kind + ")");
            }
            if (!lines.SequenceEqual(layerList.Items.Cast<string>()))
            {
                layerList.Items.Clear();
                layerList.Items.AddRange(lines.ToArray());
            }
        }

        // Runs add-in code; an error is reported (and shown unless quiet) instead of ending the host.
        static void Run(Action action, bool quiet = false)
        {
            try { action(); }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ArcMap stand-in: " + ex);
                if (!quiet) MessageBox.Show(ex.Message, "ArcMap stand-in");
            }
        }
    }
}
