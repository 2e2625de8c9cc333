/*
 * Hosts a navigation bar inside a COM-visible WinForms user control and builds its content from
 * string ids sent by a client: bands, groups inside bands, and child controls placed in either.
 * Three dictionaries map those ids to live objects: bands by id, groups by the pair of band id and
 * group id, and controls by control id with a ControlInfo record. The id-based methods look ids up
 * there and either ignore an unknown id or throw an exception derived from ArgumentException.
 * Property grid controls get a BagHolder whose PropertyBagEx reads and writes values through
 * callbacks. Those callbacks go to the registered IENBControlEvents handlers, as do clicks, tree
 * selections, band switches and collapse changes. Bands must exist before their groups and
 * controls are added, and a group's layout must be set before its first control, since the layout
 * panel is built only once.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using Guifreaks.NavigationBar;
using EasyNaviBar.TypeConverters;
using PInvoke;
using WPFControls;
using Flobbster.Windows.Forms;

namespace EasyNaviBar
{
    /// <summary>
    /// This is the proxy for the interop ENBControl class, the
    /// interop class which is using by the client VO.
    /// </summary>
    [ComVisibleAttribute(true)]
    [Guid("B3CB3655-E14E-4b84-BF3D-212A95CB1C1A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IENBControlEvents))]
    public class ENBBaseControl : System.Windows.Forms.UserControl, IENBControl
    {
        // our proxy class
        private ENBProxy m_Proxy;

        /// <summary>
        /// The navigation bar that holds every band; InitializeComponent creates it, so the
        /// constructor must call InitializeComponent before it configures the bar.
        /// </summary>
        private NaviBarEx naviBar;
        /// <summary>
        /// Container that is passed to the bar and to each NaviGroupEx when they are created, and
        /// that Dispose later disposes.
        /// </summary>
        private System.ComponentModel.Container components;

        // a list of event handlers
        protected List<IENBControlEvents> m_events;

        // to maintain states of a list of nave bands
        private Dictionary<string, NaviBand> m_Bands;
        // to maintain states of a list of nave groups
        private Dictionary<KeyValuePair<string, string>, NaviGroupEx> m_Groups;
        // to maintain states of a list of controls
        private Dictionary<string, ControlInfo> m_Controls;
        // to maintain states of a list of property bags
        private Dictionary<string, BagHolder> m_BagHolders = new Dictionary<string, BagHolder>();

        // for loading the resources
        private IntPtr m_AppInstance;

        // delegate for events
        private event ActiveBandChangedEventHandler _activeBandChanged;
        /// <summary>
        /// Subscriptions are stored in the private _activeBandChanged delegate, and each add or
        /// remove also writes a line to the debugger output through OutputDebugString.
        /// </summary>
        internal event ActiveBandChangedEventHandler OnActiveBandChanged
        {
            add 
            {
                _activeBandChanged += value;
                PInvoker.OutputDebugString("OnActiveBandChanged.add(...)");
            }
            remove
            {
                _activeBandChanged -= value;
                PInvoker.OutputDebugString("OnActiveBandChanged.remove(...)");
            }
        }

        // control information structure
        private class ControlInfo
        {
            /// <summary>
            /// The fields are set once in the constructor and exposed read-only; GroupId stays null
            /// when the three-argument constructor is used.
            /// </summary>
            private System.Windows.Forms.Control m_Control;
            private string m_ControlId;
            private string m_BandId;
            private string m_GroupId;

            // getters
            public System.Windows.Forms.Control Control { get { return m_Control; } }
            public string ControlId { get { return m_ControlId; } }
            public string BandId { get { return m_BandId; } }
            public string GroupId { get { return m_GroupId; } }

            /// <summary>
            /// Set by SetLinkLabelURL and read by Control_LinkClicked to decide whether a click on
            /// a link label starts its URL; it is false until set.
            /// </summary>
            public bool StartProcess { get; set; }

            /// <summary>
            /// Keeps the control together with the ids it was registered under, so FindControlInfo
            /// can map an event sender back to its control id.
            /// </summary>
            public ControlInfo(System.Windows.Forms.Control control,
                string controlId, string bandId, string groupId)
            {
                m_Control = control;
                m_ControlId = controlId;
                m_BandId = bandId;
                m_GroupId = groupId;
            }

            /// <summary>
            /// Leaves GroupId null; AddControl uses this form for controls placed inside a group.
            /// </summary>
            public ControlInfo(System.Windows.Forms.Control control,
                string controlId, string bandId)
                : this(control, controlId, bandId, null)
            {}

            /// <summary>
            /// Compares the three ids as strings, where two nulls count as equal, so a record
            /// without a group matches a query that passes null for groupId.
            /// </summary>
            public bool Equals(string controlId, string bandId, string groupId)
            {
                if(ControlId != controlId || BandId != bandId || GroupId != groupId) return false;
                return true;
            }

            /// <summary>
            /// Returns true only when all three ids match and obj is this same instance, because
            /// base.Equals on a class compares references, so matching ids alone never make two
            /// records equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null) return false;

                ControlInfo info = obj as ControlInfo;
                if (info == null) return false;

                // check the data first
                if (ControlId != info.ControlId || BandId != info.BandId || GroupId != info.GroupId)
                    return false;

                return base.Equals(info);
            }

            /// <summary>
            /// The hash is reference-based, like Equals, so records that compare equal always share
            /// it.
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
        
        // for the property grid
        public class PropertyBagEx : PropertyBag
        {
            // cache the combox lists
            private Dictionary<string, List<string>> m_PropValues;

            /// <summary>
            /// Starts with no cached lists, so GetPropValues returns null for every property until
            /// SetPropValues is called.
            /// </summary>
            public PropertyBagEx()
            {
                m_PropValues = new Dictionary<string, List<string>>();
            }

            /// <summary>
            /// Replaces any list already cached for prop, so the latest call wins; the caller's
            /// list object itself is stored, so later changes the caller makes to that list are
            /// seen here.
            /// </summary>
            public void SetPropValues(string prop, List<string> values)
            {
                if (m_PropValues.ContainsKey(prop))
                    m_PropValues.Remove(prop);

                m_PropValues.Add(prop, values);
            }

            /// <summary>
            /// Returns null, not an empty list, when nothing has been cached for prop.
            /// </summary>
            public List<string> GetPropValues(string prop)
            {
                if (m_PropValues.ContainsKey(prop))
                    return m_PropValues[prop];
                return null;
            }

            /// <summary>
            /// Runs a linear, case-sensitive search by name over the bag's specs and returns the
            /// first match, or null when none matches.
            /// </summary>
            public PropertySpec GetProperty(string prop)
            {
                foreach (PropertySpec spec in Properties)
                    if (spec.Name == prop)
                        return spec;
                return null;
            }
        }

        // Property Bag helper class
        private class BagHolder
        {
            // for containing the property specs
            private PropertyBagEx m_Bag;
            /// <summary>
            /// Hidden from property grids, so the holder's Bag property is not listed while
            /// AddControl has the holder itself as a grid's SelectedObject.
            /// </summary>
            [Browsable(false)]
            public PropertyBagEx Bag { get { return m_Bag; } }

            // the property grid id in the control
            private string m_pgId;

            // for changed/readed property callbacks
            public delegate object GetValueDelegate(string pgId, string prop);
            /// <summary>
            /// Raised when the grid reads a property; the first argument is the grid id given to
            /// the constructor.
            /// </summary>
            public event GetValueDelegate GetValue;
            public delegate void SetValueDelegate(string pgId, string prop, object value);
            /// <summary>
            /// Raised when the grid writes a property, with the grid id, the property name and the
            /// new value.
            /// </summary>
            public event SetValueDelegate SetValue;

            /// <summary>
            /// Hooks the bag's read and write callbacks to this holder, so each value the grid
            /// shows or edits passes through the GetValue and SetValue events tagged with this grid
            /// id.
            /// </summary>
            public BagHolder(string pgId)
            {
                m_pgId = pgId;
                m_Bag = new PropertyBagEx();
                m_Bag.GetValue += OnGetValue;
                m_Bag.SetValue += OnSetValue;
            }

            public void AddProperty(string name, Type type, string category, string description, object defaultValue)
            {
                AddProperty(name, type, category, description, defaultValue, null);
            }

            /// <summary>
            /// Each new property starts writable and visible; SetPropertyReadOnly and
            /// SetPropertyVisible later find these two attributes by type and replace them.
            /// </summary>
            public void AddProperty(string name, Type type, string category, string description, object defaultValue, Type typeConverter)
            {
                PropertySpec spec = new PropertySpec(name, type, category, description, defaultValue);
                spec.Attributes = new Attribute[]
                {
                    ReadOnlyAttribute.No,
                    BrowsableAttribute.Yes
                };

                // A converter is recorded only when its type derives from TypeConverter; any other
                // type is dropped without an error and the property keeps its default conversion.
                // The converter is stored by assembly-qualified name.
                if (typeConverter != null && typeConverter.IsSubclassOf(typeof(TypeConverter)))
                    spec.ConverterTypeName = typeConverter.AssemblyQualifiedName;

                // The spec is only added to the bag here; the grid shows the new row only after
                // its caller rebinds SelectedObject.
                m_Bag.Properties.Add(spec);
            }

            public void SetPropValues(string name, List<string> values)
            {
                m_Bag.SetPropValues(name, values);
            }

            public List<string> GetPropValues(string name)
            {
                return m_Bag.GetPropValues(name);
            }

            // On callback from bag, pass it forward to event handler
            private void OnGetValue(object sender, PropertySpecEventArgs e)
            {
                // With no subscriber, e.Value keeps whatever the bag put there.
                if (GetValue != null)
                    e.Value = GetValue(m_pgId, e.Property.Name);
            }

            // On callback from bag, pass it forward to event handler
            private void OnSetValue(object sender, PropertySpecEventArgs e)
            {
                // With no subscriber, the edited value is not forwarded anywhere.
                if (SetValue != null)
                    SetValue(m_pgId, e.Property.Name, e.Value);
            }
        }

        // add a tree node to the WPF treeview control
        private static void AddNodeToWPFTreeView(string nodeId, string text, string imageFile, string parentNodeId, bool expandChildren, TreeViewWPFControl tvWPF)
        {
            // Creates the item through the host control and names it nodeId so FindNodes can find
            // it later. It also copies the tree's font family, size, style and weight, so new
            // items match the tree and not the WPF defaults.
            System.Windows.Controls.TreeView tv = tvWPF.GetTreeView();
            System.Windows.Controls.TreeViewItem tvItem = tvWPF.CreateTreeViewItem(text, imageFile);
            tvItem.Name = nodeId;
            tvItem.Tag = expandChildren; // cache the expandChildren flag to the node
            tvItem.FontFamily = tv.FontFamily;
            tvItem.FontSize = tv.FontSize;
            tvItem.FontStyle = tv.FontStyle;
            tvItem.FontWeight = tv.FontWeight;

            // A null parent id makes a root item. Otherwise the item goes under the parents that
            // FindNodes returns, and if none are found, ArgumentNullException is thrown with
            // parentNodeId as the parameter name.
            if (parentNodeId != null)
            {
                // add this item to the parent node
                List<System.Windows.Controls.TreeViewItem> tviList = tvWPF.FindNodes(parentNodeId);
                if (tviList.Count > 0)
                {
                    foreach (System.Windows.Controls.TreeViewItem tvi in tviList)
                    {
                        // After each insertion, the parent is expanded when its own Tag holds
                        // true, which means it was created with expandChildren set; a parent with
                        // a null Tag is left as it is.
                        tvi.Items.Add(tvItem);
                        // for the moment the IsExpand isn't expendable, the workaround is set it next 
                        // time after the control is initialized.
                        if (tvi.Tag != null && (bool)tvi.Tag)
                            tvi.IsExpanded = true;

                        // to solve the toggle button control is null on init bug, force apply the templete first.
                        tvi.ApplyTemplate();
                        // The toggle button is looked up only after ApplyTemplate has run. Its
                        // IsChecked is then set to match IsExpanded, so its state agrees with the
                        // item; if the template has no toggle button, this step is skipped.
                        System.Windows.Controls.Primitives.ToggleButton toggle = TreeViewUserControl.GetToggleButton(tvi);
                        if (toggle != null)
                            toggle.IsChecked = tvi.IsExpanded;
                    }
                }
                else
                {
                    // throw an exception indicating the parent node was not found
                    throw new ArgumentNullException(parentNodeId, "Parent nodes not found.");
                }
            }
            else
            {
                // this is a root node, just add it
                tv.Items.Add(tvItem);
            }
        }

        // setup the font of a tree view node in the WPF tree view
        private static void SetTreeNodeWPFFont(string nodeId, System.Drawing.Font font, System.Drawing.FontStyle fontStyle, TreeViewWPFControl tvWPF)
        {
            // Each item that FindNodes returns for nodeId is changed; an id with no matches does
            // nothing.
            List<System.Windows.Controls.TreeViewItem> tviList = tvWPF.FindNodes(nodeId);
            foreach (System.Windows.Controls.TreeViewItem tvItem in tviList)
            {
                // A full font sets the family, size, weight and style together; its Underline and
                // Strikeout flags have no effect, because only Bold and Italic are mapped.
                if (font != null)
                {
                    tvItem.FontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);
                    tvItem.FontSize = font.Size;
                    tvItem.FontWeight = font.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                    tvItem.FontStyle = font.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
                }
                else
                {
                    // Without a font, only weight and style change. For example, FontStyle.Bold |
                    // FontStyle.Underline gives Bold weight and Normal style, and the family and
                    // size stay as they were.
                    tvItem.FontWeight = (fontStyle & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                    tvItem.FontStyle = (fontStyle & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
                }
            }
        }

        // route the WPF tree view node selected change event to ENB event handlers
        private void TreeViewWPF_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // Each handler receives the selected item's Name as the control id and false as the
            // check state; if a handler throws, a WPF message box shows the error and the loop
            // goes on to the next handler.
            if (m_events != null)
            {
                // get the node id of the new selected item
                System.Windows.Controls.TreeViewItem tvNewItem = (System.Windows.Controls.TreeViewItem)e.NewValue;

                // notify the event
                foreach (IENBControlEvents handler in m_events)
                {
                    try
                    {
                        handler.OnControlClick(tvNewItem.Name, false);
                    }
                    catch (Exception err)
                    {
                        System.Windows.MessageBox.Show(string.Format("OnControlClick failed:\r\n{0}", err.Message));
                    }
                }
            }
        }

        /// <summary>
        /// The constructor to create the proxy. This instance will
        /// by fully created in IOLE object interface.
        /// </summary>
        public ENBBaseControl()
        {
            // init
            Application.EnableVisualStyles();
            // InitializeComponent creates naviBar, so it must run before the proxy is built and
            // before the bar is configured or its ActiveBandChanged event is hooked.
            InitializeComponent();

            // The proxy is given this control; SetParentControl later passes window handles to it.
            m_Proxy = new ENBProxy(this);

            this.naviBar.ShowCollapseButton = false;
            // From here on, each band switch in the bar reaches ActiveBandChanged, which reports
            // the new band to the handlers by id.
            this.naviBar.ActiveBandChanged += ActiveBandChanged;

            // create the resource lists
            m_Bands = new Dictionary<string, NaviBand>();
            // Groups are keyed by the pair of band id and group id, so the same group id can be
            // used in several bands.
            m_Groups = new Dictionary<KeyValuePair<string, string>, NaviGroupEx>();
            // Control ids form a single namespace across all bands and groups, because the key is
            // the control id alone; m_BagHolders uses the same keys and is created with its field.
            m_Controls = new Dictionary<string, ControlInfo>();
        }

        #region Global helper functions

        // find the navigation band instance via navigation id
        private NaviBand FindBand(string id)
        {
            // Returns null for an unknown id; AddGroup and AddControl then do nothing, and
            // SetBandText ignores the call.
            if (m_Bands.ContainsKey(id))
                return m_Bands[id];
            return null;
        }

        // find the navigation band id via navigation band instance
        private string FindBandId(NaviBand band)
        {
            // ContainsValue and the loop both scan the dictionary, and the loop returns the first
            // key whose band equals the given one; the result is null when the band is not
            // registered.
            if (m_Bands.ContainsValue(band))
            {
                foreach (KeyValuePair<string, NaviBand> i in m_Bands)
                {
                    if (i.Value.Equals(band))
                        return i.Key;
                }
            }
            return null;
        }

        // find the navigation group instance via band id and group id
        private NaviGroupEx FindGroup(string bandId, string groupId)
        {
            // A null group id returns null before any key is built, and an unknown pair also
            // returns null; AddControl treats both cases as placing the control directly on the
            // band.
            if (groupId == null)
                return null;
            KeyValuePair<string, string> key = new KeyValuePair<string, string>(bandId, groupId);
            if (m_Groups.ContainsKey(key))
                return m_Groups[key];
            return null;
        }

        // throw a control does not exist exception
        void ThrowControlDoesNotExist(string controlId)
        {
            // Always throws ArgumentException, so in its callers, code after the call runs only
            // when the control was found.
            throw new ArgumentException(string.Format("control {0} does not exist.", controlId));
        }

        // throw a control type is wrong exception
        void ThrowControlHasWrongType(string controlId)
        {
            // Like ThrowControlDoesNotExist, it never returns, so the casts that follow a failed
            // type test are never reached.
            throw new ArgumentException(string.Format("{0} has wrong control type.", controlId));
        }

        // find the control instance via control id
        private System.Windows.Forms.Control FindControl(string controlId)
        {
            // Returns the WinForms control registered under the id, or null; each caller decides
            // whether null is ignored or raised as an error.
            if (m_Controls.ContainsKey(controlId))
                return m_Controls[controlId].Control;
            return null;
        }

        // find the control info instance via control instance
        private ControlInfo FindControlInfo(System.Windows.Forms.Control control)
        {
            // Scans all records and returns the first whose control equals the given one; event
            // handlers use it because they have only the sender.
            foreach(ControlInfo info in m_Controls.Values)
            {
                if (info.Control.Equals(control))
                    return info;
            }
            return null;
        }

        // get the control visible properties from control instance
        private static bool GetControlVisible(System.Windows.Forms.Control control)
        {
            // A null control reads as not visible instead of throwing.
            return control != null && control.Visible;
        }

        // get the control enabled properties from control instance
        private static bool GetControlEnabled(System.Windows.Forms.Control control)
        {
            // A null control reads as disabled instead of throwing.
            return control != null && control.Enabled;
        }

        // get the control check state from control instance
        private static bool GetControlCheckState(System.Windows.Forms.Control control)
        {
            // Only CheckBox and RadioButton report a check state; every other control type, and
            // null, gives false.
            if(control != null)
            {
                if (control is CheckBox)
                    return ((CheckBox)control).Checked;
                else if (control is RadioButton)
                    return ((RadioButton)control).Checked;
            }
            return false;
        }

        // the typeface and font helper functions
        [ComVisible(false)]
        public static Font GetFont(string typeface, float size, int style, int charset)
        {
            // A null or empty typeface returns null. SetControlFont and SetTreeNodeFont take that
            // as a request to change only the style of the current font; otherwise the size is
            // taken in points.
            if (string.IsNullOrEmpty(typeface))
                return null;
            FontStyle fontstyle = GetFontStyle(style);
            return new Font(typeface, size, fontstyle, GraphicsUnit.Point);
        }

        /// <summary>
        /// Decodes an integer of flags: bit 4096 adds Italic, 8192 adds Underline and 16384 adds
        /// Strikeout, and the low twelve bits (style &amp; 4095) add Bold when they are 700 or
        /// more. For example, 4096 + 700 = 4796 gives Italic | Bold, while 400 gives Regular.
        /// </summary>
        public static FontStyle GetFontStyle(int style)
        {
            FontStyle fontstyle = FontStyle.Regular;
            if ((style & 4096) != 0)
                fontstyle |= FontStyle.Italic;
            if ((style & 8192) != 0)
                fontstyle |= FontStyle.Underline;
            if ((style & 16384) != 0)
                fontstyle |= FontStyle.Strikeout;
            if ((style & 4095) >= 700)
                fontstyle |= FontStyle.Bold;
            return fontstyle;
        }

        /// <summary>
        /// Turns an integer whose low byte holds red, next byte green and third byte blue into an
        /// opaque Color; -1 means no color and gives Color.Empty, and the top byte of the input is
        /// ignored.
        /// </summary>
        [ComVisible(false)]
        public static Color FromBGR(int bgr)
        {
            if (bgr == -1)
                return Color.Empty;
            string hexBGR = bgr.ToString("X8");
            // For example, 0x00123456 formats as "00123456", is rebuilt as "FF563412", and yields
            // A=255, R=0x56, G=0x34, B=0x12.
            string hexRGB = "FF"+hexBGR.Substring(6, 2) + hexBGR.Substring(4, 2) + hexBGR.Substring(2, 2);
            int rgb = int.Parse(hexRGB, System.Globalization.NumberStyles.HexNumber);
            return Color.FromArgb(rgb);
        }

        /// <summary>
        /// The inverse of FromBGR: Color.Empty gives -1, and any other color is written with red in
        /// the low byte and the alpha byte set to zero.
        /// </summary>
        protected static int ToBGR(Color color)
        {
            if (color == Color.Empty)
                return -1;
            int argb = color.ToArgb();
            // For example, ARGB 0xFF563412 formats as "FF563412" and comes back as 0x00123456, and
            // FromBGR turns that into the same color, opaque.
            string hexRGB = argb.ToString("X8");
            // don't mix the alpha channel into color
            string hexBGR = "00" + hexRGB.Substring(6, 2) + hexRGB.Substring(4, 2) + hexRGB.Substring(2, 2);
            int bgr = int.Parse(hexBGR, System.Globalization.NumberStyles.HexNumber);
            return bgr;
        }

        /// <summary>
        /// Maps the type names a client can pass as strings onto .NET types, ignoring case; for
        /// example, "Real" gives double and "DATE" gives int.
        /// </summary>
        private static Type GetTypeFromString(string type)
        {
            Type propType = null;
            switch (type.ToUpper())
            {
                case "STRING":
                case "PSTRING":
                case "CSTRING":
                    propType = typeof(string);
                    break;
                case "LONG":
                case "SIGNED":
                case "DATE":
                case "TIME":
                    propType = typeof(int);
                    break;
                case "ULONG":
                case "UNSIGNED":
                    propType = typeof(uint);
                    break;
                case "SHORT":
                    propType = typeof(short);
                    break;
                case "USHORT":
                    propType = typeof(ushort);
                    break;
                case "BYTE":
                    propType = typeof(byte);
                    break;
                case "SREAL":
                    propType = typeof(float);
                    break;
                case "REAL":
                    propType = typeof(double);
                    break;
                default:
                    // Any other name goes to Type.GetType with throwOnError and ignoreCase set, so
                    // a name that cannot be resolved throws instead of returning null; a plain
                    // name is looked up only in the calling assembly and mscorlib, so other types
                    // need an assembly-qualified name.
                    propType = Type.GetType(type, true, true);
                    break;
            }
            return propType;
        }
        #endregion

        #region Interface IENBControl
        /// <summary>
        /// Passes both window handles, received as integers, on to the proxy.
        /// </summary>
        public void SetParentControl(int whwnd, int rhwnd)
        {
            m_Proxy.SetParent(whwnd, rhwnd);
        }

        /// <summary>
        /// Creates the list on the first registration and ignores a handler that is already in it,
        /// so one handler gets each event once; handlers are called in registration order.
        /// </summary>
        public void RegisterEventHandler(IENBControlEvents handler)
        {
            if (m_events == null)
                m_events = new List<IENBControlEvents>();
            IENBControlEvents h = (IENBControlEvents)handler;
            if(!m_events.Contains(h))
                m_events.Add(h);
        }
        /// <summary>
        /// Does nothing when no handler was ever registered or when this one is not in the list.
        /// </summary>
        public void UnregisterEventHandler(IENBControlEvents handler)
        {
            if (m_events == null)
                return;
            if (m_events.Contains(handler))
                m_events.Remove(handler);
        }

        /// <summary>
        /// Explicit interface member, so COM clients read and write the control's own Visible
        /// property.
        /// </summary>
        bool IENBControl.Visible
        {
            set
            {
                Visible = value;
            }
            get
            {
                return Visible;
            }
        }

        /// <summary>
        /// ActiveBand
        /// </summary>
        public string ActiveBand
        {
            // Returns the key whose band is the bar's current ActiveBand, or an empty string when
            // none matches, for example before any band has been added.
            get 
            {
                foreach (KeyValuePair<string, NaviBand> i in m_Bands)
                {
                    if (i.Value.Equals(this.naviBar.ActiveBand))
                        return i.Key;
                }
                return "";
            }
            // An unknown id is ignored, and the active band stays as it was.
            set
            {
                if (m_Bands.ContainsKey(value))
                    this.naviBar.ActiveBand = m_Bands[value];
            }
        }

        /// <summary>
        /// VisibleLargeButtons
        /// </summary>
        public int VisibleLargeButtons
        {
            get
            {
                return naviBar.VisibleLargeButtons;
            }
            set
            {
                naviBar.VisibleLargeButtons = value;
            }
        }

        /// <summary>
        /// set layout to the Navigation Bar
        /// </summary>
        public void SetLayout(NaviLayoutStyle style)
        {
            this.naviBar.LayoutStyle = style;
        }

        /// <summary>
        /// add a band to the navigation bar
        /// </summary>
        public void AddBand(string id, string text)
        {
            // A second AddBand with an existing id is ignored, so the first band and its text are
            // kept. The band is added to the bar before it is recorded, and its Visible flag is
            // switched off and on once it is in place.
            if (!m_Bands.ContainsKey(id))
            {
                NaviBand band = new NaviBand();
                band.Text = text;
                naviBar.AddBand(band);
                m_Bands.Add(id, band);

                band.Visible = false;
                band.Visible = true;
            }
        }

        /// <summary>
        /// remove a band from the navigation bar
        /// </summary>
        public void RemoveBand(string id)
        {
            // An unknown id is ignored. The band is taken out of the bar and out of m_Bands before
            // the records that belong to it are cleared.
            if(m_Bands.ContainsKey(id))
            {
                naviBar.RemoveBand(m_Bands[id]);
                m_Bands.Remove(id);
                // The band's groups, controls and property bags go with it, so their ids can be
                // used again.
                foreach (KeyValuePair<string, string> key in m_Groups.Keys.Where(k => k.Key == id).ToList())
                    m_Groups.Remove(key);
                // Controls are matched on the band id in their ControlInfo, and each one also
                // loses its property bag holder if it had one; ToList copies the matches first, so
                // the dictionary is not changed while it is being enumerated.
                foreach (ControlInfo info in m_Controls.Values.Where(c => c.BandId == id).ToList())
                {
                    m_Controls.Remove(info.ControlId);
                    m_BagHolders.Remove(info.ControlId);
                }
            }
        }
        
        /// <summary>
        /// add a group to navigation band
        /// </summary>
        public void AddGroup(string bandId, string groupId, string caption, int height, bool expanded)
        {
            // An unknown band id makes this call do nothing. A group id already used in the same
            // band makes Dictionary.Add throw; by then the group object exists but has not been
            // placed in the band.
            NaviBand band = FindBand(bandId);
            if (band != null)
            {
                NaviGroupEx group = new NaviGroupEx(components);
                group.Caption = caption;
                group.Dock = System.Windows.Forms.DockStyle.Top;
                group.Padding = new System.Windows.Forms.Padding(1, 22, 1, 1);
                // The height goes into both ExpandedHeight and the starting Size, so the group
                // opens at that height; CreateSplitters later reads Height to place each splitter.
                group.ExpandedHeight = height;
                group.AutoScroll = true;
                group.Size = new System.Drawing.Size(0, height);
                group.Expanded = expanded;
                m_Groups.Add(new KeyValuePair<string, string>(bandId, groupId), group);
                band.ClientArea.Controls.Add(group);
            }
        }

        /// <summary>
        /// Creates one WinForms control of the requested kind, sets its text, image and docking,
        /// hooks the shared click handlers, and registers it under controlId. Where the control
        /// goes depends on the group: with no matching group it goes straight onto the band's
        /// client area, a group with layout None takes it directly, and a Table or Flow group puts
        /// it into one layout panel per group. An unknown band id does nothing, and an unknown type
        /// throws ArgumentOutOfRangeException before anything is added.
        /// </summary>
        public void AddControl(string bandId, string groupId, string controlId,
                                ENBControlType type, string text, string imageFile)
        {
            NaviBand band = FindBand(bandId);
            if (band != null)
            {
                System.Windows.Forms.Control control;

                switch (type)
                {
                case ENBControlType.Button:
                    {
                        control = new System.Windows.Forms.Button();
                        break;
                    }
                case ENBControlType.CheckBox:
                    {
                        control = new System.Windows.Forms.CheckBox();
                        break;
                    }
                case ENBControlType.RadioButton:
                    {
                        control = new System.Windows.Forms.RadioButton();
                        break;
                    }
                case ENBControlType.TreeView:
                    {
                        control = new System.Windows.Forms.TreeView();
                        ((System.Windows.Forms.TreeView)control).AfterSelect += Control_AfterSelect;
                        break;
                    }
                case ENBControlType.PropertyGrid:
                    {
                        control = new System.Windows.Forms.PropertyGrid();
                        break;
                    }
                // The WPF tree's SelectedItemChanged is wired to TreeViewWPF_SelectedItemChanged,
                // which reports the selected item's name the way a click is reported.
                case ENBControlType.WPFTreeView:
                    {
                        control = new TreeViewWPFControl();
                        ((TreeViewWPFControl)control).GetTreeView().SelectedItemChanged += TreeViewWPF_SelectedItemChanged;
                        break;
                    }
                case ENBControlType.TextBox:
                    {
                        control = new System.Windows.Forms.TextBox();
                        break;
                    }
                case ENBControlType.RichTextBox:
                    {
                        control = new System.Windows.Forms.RichTextBox();
                        break;
                    }
                case ENBControlType.Label:
                    {
                        control = new System.Windows.Forms.Label();
                        break;
                    }
                case ENBControlType.LinkLabel:
                    {
                        control = new System.Windows.Forms.LinkLabel();
                        break;
                    }
                case ENBControlType.Picture:
                    {
                        control = new System.Windows.Forms.PictureBox();
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException("type", type, "Unknown control type.");
                }

                // set the control image peroperties
                control.Text = text;
                // Buttons, check boxes and radio buttons all derive from ButtonBase, so they share
                // this branch; GetImageFromString returns null for an empty name, which leaves
                // them without an image.
                if (control is ButtonBase)
                {
                    ((ButtonBase)control).Image = GetImageFromString(imageFile);
                    ((ButtonBase)control).ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                }
                else if (control is PictureBox)
                {
                    ((PictureBox)control).Image = GetImageFromString(imageFile);
                    ((PictureBox)control).SizeMode = PictureBoxSizeMode.AutoSize;
                }
                else if (control is System.Windows.Forms.Label)
                {
                    // A label is sized to its image only when one loads, so a label without an
                    // image keeps its default size; a LinkLabel also takes this branch because it
                    // derives from Label.
                    Image img = GetImageFromString(imageFile);
                    if (img != null)
                    {
                        ((System.Windows.Forms.Label)control).Size = new System.Drawing.Size(img.Width, img.Height);
                        ((System.Windows.Forms.Label)control).Image = img;
                    }
                }

                // set the control docking and other properties
                if (control is ButtonBase)
                {
                    // Only check boxes and radio buttons get the 4-pixel padding; plain buttons
                    // keep their own.
                    control.Dock = System.Windows.Forms.DockStyle.Top;
                    if (type != ENBControlType.Button)
                        control.Padding = new System.Windows.Forms.Padding(4);
                }
                else if (control is TreeView)
                {
                    // Each WinForms tree gets its own ImageList whose first entry is a 1 by 1
                    // bitmap under the key "empty", so AddNodeToTreeView and SetTreeNodeImage
                    // always have a list to add file images to.
                    control.Dock = System.Windows.Forms.DockStyle.Fill;
                    ((TreeView)control).ImageList = new System.Windows.Forms.ImageList();
                    ((TreeView)control).ImageList.Images.Add("empty", new Bitmap(1, 1));
                    ((TreeView)control).BorderStyle = System.Windows.Forms.BorderStyle.None;
                    // Windows with major version 6 or higher gets the explorer window theme;
                    // reading control.Handle creates the native window at this point.
                    if(System.Environment.OSVersion.Version.Major >= 6)
                    {
                        // for the better look'n'feel of this TreeView in Vista and newer operating systems
                        PInvoke.PInvoker.SetWindowTheme(control.Handle, "explorer", null);
                        PInvoke.PInvoker.SendMessage(control.Handle, 4396, 64, 64);
                        PInvoke.PInvoker.SendMessage(control.Handle, 4396, 32, 32);
                    }
                }
                else if (control is System.Windows.Forms.PropertyGrid)
                {
                    // The holder is stored under the control id before the control itself is
                    // registered, and the grid first shows the holder object; AddProperty and the
                    // other grid methods later switch SelectedObject to holder.Bag. Both value
                    // callbacks are forwarded to the registered event handlers.
                    control.Dock = System.Windows.Forms.DockStyle.Fill;
                    m_BagHolders.Add(controlId, new BagHolder(controlId));
                    ((System.Windows.Forms.PropertyGrid)control).SelectedObject = m_BagHolders[controlId];
                    m_BagHolders[controlId].GetValue += PropertyGrid_GetValue;
                    m_BagHolders[controlId].SetValue += PropertyGrid_SetValue;
                }
                else if (control is TreeViewWPFControl)
                {
                    control.Dock = System.Windows.Forms.DockStyle.Fill;
                }
                else if (control is TextBoxBase)
                {
                    // Only a TextBox is set to accept Return and Tab as input; a RichTextBox keeps
                    // its own defaults.
                    control.Dock = System.Windows.Forms.DockStyle.Top;
                    if (control is TextBox)
                    {
                        ((TextBox)control).AcceptsReturn = true;
                        ((TextBox)control).AcceptsTab = true;
                    }

                }
                else if (control is System.Windows.Forms.Label)
                {
                    control.Dock = DockStyle.Top;
                }
                else if (control is System.Windows.Forms.PictureBox)
                {
                    control.Dock = DockStyle.Top;
                }

                // handle the global control events
                control.Click += Control_Click;
                // Every control reports clicks through Control_Click, and a LinkLabel also gets
                // Control_LinkClicked, which may start its URL.
                if (control is System.Windows.Forms.LinkLabel)
                    ((System.Windows.Forms.LinkLabel)control).LinkClicked += Control_LinkClicked;

                // The group lookup decides placement. When it returns null, the record keeps
                // groupId as it was passed; controls placed inside a group are recorded without a
                // group id.
                NaviGroupEx group = FindGroup(bandId, groupId);
                if(group == null)
                {
                    // we are under band directly
                    band.ClientArea.Controls.Add(control);
                    // A controlId that is already in use makes Dictionary.Add throw
                    // ArgumentException here, after the control has already been placed; the two
                    // group branches below behave the same way.
                    m_Controls.Add(controlId, new ControlInfo(control, controlId, bandId, groupId));
                }
                else
                {
                    // Layout None adds the control straight into the group, so the Dock value set
                    // above applies inside the group.
                    if (group.GroupLayout == ENBGroupLayout.None)
                    {
                        group.Controls.Add(control);
                        m_Controls.Add(controlId, new ControlInfo(control, controlId, bandId));
                    }
                    else
                    {
                        // check if the panel exists
                        Panel layoutPanel = null;
                        // The panel is found by the name LayoutPanel, so one panel per group
                        // serves every later control. Its kind is fixed by the layout in force
                        // when the first control arrives, and changing GroupLayout later does not
                        // replace it.
                        if (!group.Controls.ContainsKey("LayoutPanel"))
                        {
                            if (group.GroupLayout == ENBGroupLayout.Table)
                            {
                                layoutPanel = new System.Windows.Forms.TableLayoutPanel();
                            }
                            else if (group.GroupLayout == ENBGroupLayout.Flow)
                            {
                                layoutPanel = new System.Windows.Forms.FlowLayoutPanel();
                                ((System.Windows.Forms.FlowLayoutPanel)layoutPanel).WrapContents = true;
                            }
                            layoutPanel.Name = "LayoutPanel";
                            layoutPanel.Dock = DockStyle.Fill;
                            layoutPanel.AutoScroll = true;
                            // The panel fills the group and scrolls by itself; it is added to the
                            // group before the first child goes into it.
                            group.Controls.Add(layoutPanel);
                        }
                        else
                        {
                            layoutPanel = (System.Windows.Forms.Panel)group.Controls["LayoutPanel"];
                        }

                        layoutPanel.Controls.Add(control);
                        m_Controls.Add(controlId, new ControlInfo(control, controlId, bandId));
                    }
                }
            }
        }


        /// <summary>
        /// set the large & small images to a navigation band
        /// </summary>
        public void SetBandImages(string id, string largeImage, string smallImage)
        {
            // Both images are replaced, and an empty name clears one of them; an unknown id throws
            // ArgumentOutOfRangeException, while SetBandText ignores an unknown id.
            if (m_Bands.ContainsKey(id))
            {
                m_Bands[id].LargeImage = GetImageFromString(largeImage);
                m_Bands[id].SmallImage = GetImageFromString(smallImage);
            }
            else
                throw new ArgumentOutOfRangeException("id", string.Format("{0} band doesn't exist.", id));
        }

        /// <summary>
        /// set the text of a band
        /// </summary>
        public void SetBandText(string bandId, string newText)
        {
            // An unknown id is ignored. After the text changes, Button.Small is assigned its own
            // current value, which runs its setter again without changing the value.
            NaviBand band = FindBand(bandId);
            if (band != null)
            {
                band.Text = newText;
                band.Button.Small = band.Button.Small;
            }
        }

        /// <summary>
        /// get the visible state of a control
        /// </summary>
        public bool GetControlVisible(string controlId)
        {
            // The lookup and the state read are separate, so an unknown id reads as false instead
            // of throwing; the enabled and check-state readers below work the same way.
            System.Windows.Forms.Control control = FindControl(controlId);
            return GetControlVisible(control);
        }

        /// <summary>
        /// get the enabled state of a control
        /// </summary>
        public bool GetControlEnabled(string controlId)
        {
            System.Windows.Forms.Control control = FindControl(controlId);
            return GetControlEnabled(control);
        }

        /// <summary>
        /// get the check state of a check-able control
        /// </summary>
        public bool GetControlCheckState(string controlId)
        {
            System.Windows.Forms.Control control = FindControl(controlId);
            return GetControlCheckState(control);
        }

        /// <summary>
        /// set the visible state of a control
        /// </summary>
        public void SetControlVisible(string controlId, bool state)
        {
            // This setter and the enabled setter below ignore unknown ids.
            System.Windows.Forms.Control control = FindControl(controlId);
            if(control != null)
                control.Visible = state;
        }

        /// <summary>
        /// set the enabled state of a control
        /// </summary>
        public void SetControlEnabled(string controlId, bool state)
        {
            System.Windows.Forms.Control control = FindControl(controlId);
            if (control != null)
                control.Enabled = state;
        }

        /// <summary>
        /// set the check state of a check-able control
        /// </summary>
        public void SetControlCheckState(string controlId, bool state)
        {
            // A control that is neither a check box nor a radio button is not changed, but
            // Control_Click still reports it with a check state of false; an unknown id is
            // ignored.
            System.Windows.Forms.Control control = FindControl(controlId);
            if (control != null)
            {
                if (control is CheckBox)
                    ((CheckBox)control).Checked = state;
                if (control is RadioButton)
                    ((RadioButton)control).Checked = state;
                Control_Click(control, EventArgs.Empty); // fire again because code not trigger events
            }
        }

        /// <summary>
        /// set the font of a control
        /// </summary>
        public void SetControlFont(string controlId, string typeface, float size, int style, int charset)
        {
            // Unlike most setters here, this one throws ArgumentOutOfRangeException for an unknown
            // id. With an empty typeface, GetFont returns null and only the style of the current
            // font changes; for example, style 700 keeps the family and size and sets Bold, which
            // also drops any italic already there.
            System.Windows.Forms.Control control = FindControl(controlId);
            if (control == null)
                throw new ArgumentOutOfRangeException("controlId", string.Format("SetControlFont: Control {0} not found.", controlId));

            Font font = GetFont(typeface, size, style, charset);
            if (font != null)
                control.Font = font;
            else
                control.Font = new Font(control.Font, GetFontStyle(style));
        }

        /// <summary>
        /// set the image of a control
        /// </summary>
        public void SetControlImage(string controlId, string imageFile)
        {
            // An unknown id throws, and a control that is not a ButtonBase is left unchanged; the
            // image is aligned MiddleLeft, as in AddControl.
            System.Windows.Forms.Control control = FindControl(controlId);
            if (control == null)
                ThrowControlDoesNotExist(controlId);
            if (control is ButtonBase)
            {
                ((ButtonBase)control).Image = GetImageFromString(imageFile);
                ((ButtonBase)control).ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
        }

        /// <summary>
        /// set the text of a control
        /// </summary>
        public void SetControlText(string bandId, string groupId, string controlId, string newText)
        {
            // The control is found by controlId alone, since control ids are unique across bands;
            // an unknown id is ignored.
            System.Windows.Forms.Control control = FindControl(controlId);
            if (control != null)
                control.Text = newText;
        }

        /// <summary>
        /// get the text of a control
        /// </summary>
        public string GetControlText(string controlId)
        {
            // An unknown id gives an empty string, not null.
            System.Windows.Forms.Control control = FindControl(controlId);
            if (control != null)
                return control.Text;
            return "";
        }

        /// <summary>
        /// set the border style of a control
        /// </summary>
        public void SetControlBorderStyle(string controlId, ENBBorderStyle borderStyle)
        {
            // ENBBorderStyle is cast by number onto BorderStyle, so its values are read as the
            // WinForms values; only text boxes, labels and picture boxes change, and other types
            // and unknown ids are ignored.
            System.Windows.Forms.Control control = FindControl(controlId);
            if(control != null)
            {
                if (control is System.Windows.Forms.TextBoxBase)
                {
                    ((System.Windows.Forms.TextBoxBase)control).BorderStyle = (System.Windows.Forms.BorderStyle)borderStyle;
                }
                else if (control is System.Windows.Forms.Label)
                {
                    ((System.Windows.Forms.Label)control).BorderStyle = (System.Windows.Forms.BorderStyle)borderStyle;
                }
                else if (control is System.Windows.Forms.PictureBox)
                {
                    ((System.Windows.Forms.PictureBox)control).BorderStyle = (BorderStyle)borderStyle;
                }
            }
        }

        public void SetControlHeight(string controlId, int height)
        {
            // An unknown id is ignored; a control docked with Fill is sized by its parent, so the
            // height set here has no lasting effect on it.
            System.Windows.Forms.Control control = FindControl(controlId);
            if(control != null)
                control.Height = height;
        }

        /// <summary>
        /// Set the text of specified group
        /// </summary>
        public void SetGroupText(string bandId, string groupId, string newText)
        {
            // An unknown band and group pair is ignored, and so is a null group id.
            NaviGroup group = FindGroup(bandId, groupId);
            if (group != null)
                group.Caption = newText;
        }

        public void SetGroupLayout(string bandId, string groupId, ENBGroupLayout layout)
        {
            // Must run before the group's first AddControl call, because AddControl reads this
            // value only when it creates the group's layout panel.
            NaviGroupEx group = FindGroup(bandId, groupId);
            if (group != null)
                group.GroupLayout = layout;
        }

        /// <summary>
        /// For every band with more than one group, moves the groups out of the band's client area
        /// into nested SplitContainers, whose borders the user can drag; bands with zero or one
        /// group are left alone. The groups are taken in the order m_Groups enumerates them. With
        /// groups A, B and C, the result is sc1 in the band, A in sc1.Panel1, sc2 in sc1.Panel2, B
        /// in sc2.Panel1 and C in sc2.Panel2.
        /// </summary>
        public void CreateSplitters()
        {
            foreach(KeyValuePair<string, NaviBand> bi in m_Bands)
            {
                List<NaviGroupEx> groups = new List<NaviGroupEx>();
                foreach (KeyValuePair<KeyValuePair<string, string>, NaviGroupEx> gi in m_Groups)
                {
                    if (gi.Key.Key == bi.Key)
                        groups.Add(gi.Value);
                }
                // A single group stays in the client area where AddGroup placed it; splitting
                // starts at two groups.
                if (groups.Count > 1)
                {
                    // Layout is suspended for the band while the containers are built, and resumed
                    // once at the end.
                    bi.Value.SuspendLayout();
                    // Every group but the last takes Panel1 of a container of its own, which sits
                    // in Panel2 of the container before it; the last group takes the last Panel2.
                    Control parent = bi.Value;
                    for (int i = 0; i < groups.Count; i++)
                    {
                        NaviGroupEx group = groups[i];
                        if(i<groups.Count-1)
                        {
                            SplitContainer sc = new SplitContainer();
                            sc.Orientation = Orientation.Horizontal;
                            sc.Dock = System.Windows.Forms.DockStyle.Fill;
                            // Sized to the room it fills first, so the splitter can sit at the
                            // group's height.
                            sc.Size = parent.ClientSize;
                            sc.SplitterDistance = group.Height;
                            sc.Panel1.Controls.Add(group);
                            parent.Controls.Add(sc);
                            // The next container, or the last group, goes into this Panel2.
                            parent = sc.Panel2;
                        }
                        else
                        {
                            parent.Controls.Add(group);
                        }
                    }
                    bi.Value.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// add a tree node to a tree view
        /// </summary>
        public void AddTreeNode(string treeId, string nodeId, string text,
            string imageFile, string parentNodeId, bool expandChildren)
        {
            // Finds the tree by id and passes the call to the WinForms or the WPF helper. A
            // missing id throws ArgumentException with treeId as the parameter name, and a control
            // of another type throws through ThrowControlHasWrongType.
            System.Windows.Forms.Control control = FindControl(treeId);
            if (control == null)
                throw new ArgumentException("TreeView nod found.", treeId);

            TreeView tv = control as TreeView;
            if (tv != null)
            {
                // The WinForms tree is tried first; a TreeViewWPFControl is not a TreeView, so it
                // fails this cast and is handled by the second one.
                AddNodeToTreeView(nodeId, text, imageFile, parentNodeId, expandChildren, tv);
                return;
            }

            TreeViewWPFControl tvWPF = control as TreeViewWPFControl;
            if (tvWPF != null)
            {
                AddNodeToWPFTreeView(nodeId, text, imageFile, parentNodeId, expandChildren, tvWPF);
                return;
            }

            ThrowControlHasWrongType(treeId);
        }

        /// <summary>
        /// set the font attributes of a tree node
        /// </summary>
        public void SetTreeNodeFont(string treeId, string nodeId, string typeface, float size, int style, int charset)
        {
            // Builds the font once, or null for an empty typeface, and passes it along with the
            // decoded style, so each helper can fall back to changing the style only.
            System.Windows.Forms.Control control = FindControl(treeId);
            if (control == null)
                throw new ArgumentException("TreeView nod found.", treeId);

            Font font = GetFont(typeface, size, style, charset);

            TreeView tv = control as TreeView;
            if (tv != null)
            {
                SetTreeNodeFont(nodeId, font, GetFontStyle(style), tv);
                return;
            }

            TreeViewWPFControl tvWPF = control as TreeViewWPFControl;
            if (tvWPF != null)
            {
                SetTreeNodeWPFFont(nodeId, font, GetFontStyle(style), tvWPF);
                return;
            }

            ThrowControlHasWrongType(treeId);
        }

        // set the font of the specified tree view node
        private static void SetTreeNodeFont(string nodeId, Font font, FontStyle style, TreeView tv)
        {
            // Searches the whole tree, child nodes included, for every node named nodeId. A given
            // font wins; otherwise the style is applied to the node's own font if it has one, or
            // else to the tree's font. For example, style 4096 on a node without a NodeFont gives
            // the tree's font in italic.
            TreeNode[] tn = tv.Nodes.Find(nodeId, true);
            foreach (TreeNode t in tn)
            {
                if (font != null)
                    t.NodeFont = font;
                else if (t.NodeFont != null)
                    t.NodeFont = new Font(t.NodeFont, style);
                else
                    t.NodeFont = new Font(tv.Font, style);
            }
        }

        // helper clas to add a node to the TreeView control
        private static void AddNodeToTreeView(string nodeId, string text, string imageFile, string parentNodeId, bool expandChildren, TreeView tv)
        {
            // The expandChildren flag is kept in Tag; when a child is later added under this node,
            // a true Tag makes the node expand.
            TreeNode node = new TreeNode();
            node.Name = nodeId;
            node.Text = text;
            node.Tag = expandChildren; // cache the expand children flag
            // Images are loaded only from files that exist and are added to the tree's ImageList
            // once per path, keyed by the path, so nodes that use the same file share one bitmap;
            // a missing or empty path leaves the node's image keys unset.
            if (!string.IsNullOrEmpty(imageFile) && File.Exists(imageFile))
            {
                if (!tv.ImageList.Images.ContainsKey(imageFile))
                    tv.ImageList.Images.Add(imageFile, new Bitmap(imageFile));
                node.ImageKey = imageFile;
                node.SelectedImageKey = imageFile;
            }

            if (parentNodeId != null)
            {
                // add node to the parent node
                TreeNode[] arr = tv.Nodes.Find(parentNodeId, true);
                // Every node named parentNodeId anywhere in the tree gets the new node; when none
                // is found, ArgumentNullException is thrown with parentNodeId as the parameter
                // name, and nothing is added.
                if (arr.Length > 0)
                {
                    foreach (TreeNode tn in arr)
                    {
                        // A node can sit under one parent only, so each further parent gets a
                        // copy.
                        tn.Nodes.Add(tn == arr[0] ? node : (TreeNode)node.Clone());
                        // The parent expands after the add when it was created with expandChildren
                        // set to true.
                        if (tn.Tag != null && (bool)tn.Tag)
                            tn.Expand();
                    }
                }
                else
                {
                    // throw an exception indicating the parent node was not found
                    throw new ArgumentNullException(parentNodeId, "Parent nodes not found.");
                }
            }
            else
            {  // this is a root node, just add it
                tv.Nodes.Add(node);
            }
        }

        public void SetTreeViewFullRowSelect(string treeId, bool fullRowSelect)
        {
            // Each tree-view setter goes through CheckTreeId: an unknown id or a control that is
            // not a tree throws, while a WPF tree returns null and the setting is skipped.
            TreeView tv = CheckTreeId(treeId, "SetTreeViewFullRowSelect");
            if (tv != null)
                tv.FullRowSelect = fullRowSelect;
        }

        public void SetTreeViewHideSelection(string treeId, bool hideSelection)
        {
            TreeView tv = CheckTreeId(treeId, "SetTreeViewHideSelection");
            if (tv != null)
                tv.HideSelection = hideSelection;
        }

        public void SetTreeViewHotTracking(string treeId, bool hotTracking)
        {
            TreeView tv = CheckTreeId(treeId, "SetTreeViewHotTracking");
            if (tv != null)
                tv.HotTracking = hotTracking;
        }

        public void SetTreeViewShowLines(string treeId, bool showLines)
        {
            TreeView tv = CheckTreeId(treeId, "SetTreeViewShowLines");
            if (tv != null)
                tv.ShowLines = showLines;
        }

        public void SetTreeViewLineColor(string treeId, int lineColor)
        {
            TreeView tv = CheckTreeId(treeId, "SetTreeViewLineColor");
            // lineColor uses the same byte layout as FromBGR, with red in the low byte, and -1
            // gives Color.Empty.
            if (tv != null)
                tv.LineColor = FromBGR(lineColor);
        }

        public void SetTreeViewShowRootLines(string treeId, bool showRootLines)
        {
            TreeView tv = CheckTreeId(treeId, "SetTreeViewShowRootLines");
            if (tv != null)
                tv.ShowRootLines = showRootLines;
        }

        public void SetTreeViewShowPlusMinus(string treeId, bool showPlusMinus)
        {
            TreeView tv = CheckTreeId(treeId, "SetTreeViewShowPlusMinus");
            if (tv != null)
                tv.ShowPlusMinus = showPlusMinus;
        }

        // helper function to check the tree control.
        private TreeView CheckTreeId(string treeId, string methodName)
        {
            // check the control instance
            System.Windows.Forms.Control control = FindControl(treeId);
            // ThrowControlDoesNotExist never returns, so the type checks below always see a real
            // control.
            if (control == null)
                ThrowControlDoesNotExist(treeId);
            
            // check the control type
            if (control is TreeViewWPFControl)
                return null;

            // WPF trees have already been sent back with null above; any other type that is not a
            // TreeView throws here.
            TreeView tv = control as TreeView;
            if (tv == null)
                ThrowControlHasWrongType(treeId);

            return tv;
        }

        /// <summary>
        /// set the tree node image
        /// </summary>
        public void SetTreeNodeImage(string treeId, string nodeId, string imageFile)
        {
            // A WPF tree, or any control that is not a TreeView, fails the cast and throws as if
            // the control did not exist. Every node with this name is updated, and a missing or
            // empty file path changes nothing.
            TreeView tv = FindControl(treeId) as TreeView;
            if (tv==null)
                ThrowControlDoesNotExist(treeId);

            TreeNode[] arr = tv.Nodes.Find(nodeId, true);
            foreach (TreeNode tn in arr)
            {
                if (!string.IsNullOrEmpty(imageFile) && File.Exists(imageFile))
                {
                    if (!tv.ImageList.Images.ContainsKey(imageFile))
                        tv.ImageList.Images.Add(imageFile, new Bitmap(imageFile));
                    tn.ImageKey = imageFile;
                    tn.SelectedImageKey = imageFile;
                }
            }
        }
        
        /// <summary>
        /// create a property inside a property grid,
        /// optionally using the given type converter
        /// </summary>
        [ComVisible(false)]
        public void AddProperty(string pgId, string name, Type type, string category,
            string description, object defaultValue, Type typeConverter)
        {
            // Adds the spec to the grid's bag and then sets SelectedObject to null and back to the
            // bag, so the bag is assigned as a new selection and the grid rebuilds its rows with
            // the new property. The first such call also switches the grid from the holder object
            // to holder.Bag.
            PropertyGrid pg = FindControl(pgId) as PropertyGrid;
            if (pg == null)
                ThrowControlDoesNotExist(pgId);
            // Both the control lookup and the holder lookup must succeed; a control of another
            // type fails the cast and is reported as missing.
            if(!m_BagHolders.ContainsKey(pgId))
                ThrowControlDoesNotExist(pgId);

            BagHolder holder = m_BagHolders[pgId];
            holder.AddProperty(name, type, category, description, defaultValue, typeConverter);
            pg.SelectedObject = null;
            pg.SelectedObject = holder.Bag;
        }
        /// <summary>
        /// create a property inside a property grid as the type string specified
        /// </summary>
        public void AddProperty(string pgId, string name, string type, string category, string description, object defaultValue)
        {
            // The type name is resolved first, so an unknown name throws from GetTypeFromString
            // before the grid is touched; no type converter is attached.
            Type t = GetTypeFromString(type);
            AddProperty(pgId, name, t, category, description, defaultValue, null);
        }

        /// <summary>
        /// set a combo list of values on a property grid property
        /// </summary>
        [ComVisible(false)]
        public void SetPropValues(string pgId, string name, List<string> values)
        {
            // Caches the list and attaches ListConverter to the property's spec, so the property
            // must already have been added. The grid is not rebound here, so the list appears only
            // after RefreshPropertyGrid or another call that rebinds the grid.
            PropertyGrid pg = FindControl(pgId) as PropertyGrid;
            if (pg == null)
                ThrowControlDoesNotExist(pgId);
            if (!m_BagHolders.ContainsKey(pgId))
                ThrowControlDoesNotExist(pgId);

            BagHolder holder = m_BagHolders[pgId];
            holder.SetPropValues(name, values);

            // assign a special converter to current combobox list
            PropertySpec spec = holder.Bag.GetProperty(name);
            // The converter is given by assembly-qualified name, as AddProperty does, and it
            // replaces any converter passed there.
            spec.ConverterTypeName = typeof(ListConverter).AssemblyQualifiedName;
        }

        /// <summary>
        /// refresh the property grid
        /// </summary>
        public void RefreshPropertyGrid(string pgId)
        {
            // Sets SelectedObject to null and back to the bag, so the grid rebuilds its rows from
            // the bag and fetches the values again.
            PropertyGrid pg = FindControl(pgId) as PropertyGrid;
            if (pg == null)
                ThrowControlDoesNotExist(pgId);
            if (!m_BagHolders.ContainsKey(pgId))
                ThrowControlDoesNotExist(pgId);

            BagHolder holder = m_BagHolders[pgId];
            pg.SelectedObject = null;
            pg.SelectedObject = holder.Bag;
        }

        /// <summary>
        /// make the specified property grid property as default
        /// </summary>
        public void SetDefaultProperty(string pgId, string name)
        {
            // Marks the named property as the bag's default and rebinds the grid so the change
            // takes effect; the name is not checked against the bag's properties.
            PropertyGrid pg = FindControl(pgId) as PropertyGrid;
            if (pg == null)
                ThrowControlDoesNotExist(pgId);
            if (!m_BagHolders.ContainsKey(pgId))
                ThrowControlDoesNotExist(pgId);

            BagHolder holder = m_BagHolders[pgId];
            holder.Bag.DefaultProperty = name;
            pg.SelectedObject = null;
            pg.SelectedObject = holder.Bag;
        }

        /// <summary>
        /// set the property grid property readonly or not
        /// </summary>
        public void SetPropertyReadOnly(string pgId, string name, bool readOnly)
        {
            PropertyGrid pg = FindControl(pgId) as PropertyGrid;
            if (pg == null)
                ThrowControlDoesNotExist(pgId);
            if (!m_BagHolders.ContainsKey(pgId))
                ThrowControlDoesNotExist(pgId);

            BagHolder holder = m_BagHolders[pgId];
            // The property is looked up by name; -1 throws ArgumentOutOfRangeException that names
            // the parameter.
            int index = holder.Bag.Properties.IndexOf(name);
            if (index == -1)
                throw new ArgumentOutOfRangeException("name", string.Format("SetPropertyReadOnly: Property {0} not found.", name));

            PropertySpec spec = holder.Bag.Properties[index];
            // att holds the opposite of the requested state. Only the first ReadOnlyAttribute is
            // examined: if it matches att, it is replaced with the requested state and the grid is
            // rebound; otherwise the property is already in that state and nothing happens. For
            // example, readOnly true builds ReadOnly(false), which matches the ReadOnly.No set by
            // AddProperty, so it becomes ReadOnly(true).
            ReadOnlyAttribute att = new ReadOnlyAttribute(!readOnly);
            for (int i = 0; i < spec.Attributes.Length; i++)
            {
                Attribute a = spec.Attributes[i];
                if (a is ReadOnlyAttribute)
                {
                    if (a.Match(att))
                    {
                        spec.Attributes.SetValue(new ReadOnlyAttribute(readOnly), i);
                        pg.SelectedObject = null;
                        pg.SelectedObject = holder.Bag;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// sets the property grid property bowseable (visible) or not
        /// </summary>
        public void SetPropertyVisible(string pgId, string name, bool visible)
        {
            PropertyGrid pg = FindControl(pgId) as PropertyGrid;
            if (pg == null)
                ThrowControlDoesNotExist(pgId);
            if (!m_BagHolders.ContainsKey(pgId))
                ThrowControlDoesNotExist(pgId);

            BagHolder holder = m_BagHolders[pgId];
            int index = holder.Bag.Properties.IndexOf(name);
            if (index == -1)
                throw new ArgumentOutOfRangeException("name", string.Format("SetPropertyVisible: Property {0} not found.", name));

            PropertySpec spec = holder.Bag.Properties[index];
            // Same scheme as SetPropertyReadOnly, with BrowsableAttribute: visible false builds
            // Browsable(true), which matches the Browsable.Yes from AddProperty and is replaced by
            // Browsable(false), so the row is gone after the rebind.
            BrowsableAttribute att = new BrowsableAttribute(!visible);
            for (int i = 0; i < spec.Attributes.Length; i++)
            {
                Attribute a = spec.Attributes[i];
                if (a is BrowsableAttribute)
                {
                    if (a.Match(att))
                    {
                        spec.Attributes.SetValue(new BrowsableAttribute(visible), i);
                        pg.SelectedObject = null;
                        pg.SelectedObject = holder.Bag;
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// set an array of strings as combo box values
        /// </summary>
        public void SetPropertyCombo(string pgId, string name, object values)
        {
            // convert VARIANT to List<string>
            System.Array arr = values as System.Array;
            // The values arrive from COM as a plain object, and anything that is not an array
            // throws ArgumentException. Elements become strings through ToString, and null
            // elements become empty strings, so {"a", null, 3} gives "a", "" and "3".
            if (arr == null)
                throw new ArgumentException("SetPropertyCombo: 'values' is not an array.");
            object[] oarr = (object[])arr;
            List<string> cbvalues = new List<string>(oarr.Length);
            for (int i = 0; i < oarr.Length; i++)
            {
                if (oarr[i] != null)
                    cbvalues.Add(oarr[i].ToString());
                else
                    cbvalues.Add("");
            }

            // Passes the list to SetPropValues, so the same preconditions apply: the grid and the
            // property must exist, and the grid still needs a refresh.
            SetPropValues(pgId, name, cbvalues);
        }

        // helper to get the System.Windows.Forms.TextBoxBase instance
        private System.Windows.Forms.TextBoxBase CheckTextBox(string textboxId)
        {
            // Accepts both TextBox and RichTextBox, since both derive from TextBoxBase; missing
            // ids and other types throw.
            System.Windows.Forms.Control control = FindControl(textboxId);
            if (control == null)
                ThrowControlDoesNotExist(textboxId);

            if(!(control is TextBoxBase))
                ThrowControlHasWrongType(textboxId);

            return (System.Windows.Forms.TextBoxBase)control;
        }

        // helper to get the System.Windows.Forms.RichTextBox instance
        private System.Windows.Forms.RichTextBox CheckRichTextBox(string textboxId)
        {
            // Unlike CheckTextBox, this accepts only a RichTextBox.
            System.Windows.Forms.Control control = FindControl(textboxId);
            if (control == null)
                ThrowControlDoesNotExist(textboxId);

            if (!(control is System.Windows.Forms.RichTextBox))
                ThrowControlHasWrongType(textboxId);

            return (System.Windows.Forms.RichTextBox)control;
        }

        /// <summary>
        /// sets the limit for maximum characters - this might differ from
        /// existing text
        /// </summary>
        public void SetTextBoxMaxLength(string textboxId, int length)
        {
            TextBoxBase tb = CheckTextBox(textboxId);
            tb.MaxLength = length;
        }

        /// <summary>
        /// sets whether a multi-line textbox can have multiple lines
        /// </summary>
        public void SetTextBoxMultiline(string textboxId, bool multiline)
        {
            TextBoxBase tb = CheckTextBox(textboxId);
            tb.Multiline = multiline;
        }

        /// <summary>
        /// sets whether a readonly textbox can be modified
        /// </summary>
        public void SetTextBoxReadOnly(string textboxId, bool isReadOnly)
        {
            TextBoxBase tb = CheckTextBox(textboxId);
            tb.ReadOnly = isReadOnly;
        }
        
        /// <summary>
        /// sets whether a text will be wrapped on a word base or broken in the middle
        /// </summary>
        public void SetTextBoxWordWrap(string textboxId, bool wordWrap)
        {
            TextBoxBase tb = CheckTextBox(textboxId);
            // Word wrapping has a visible effect only when the box is multi-line.
            tb.WordWrap = wordWrap;
        }

        /// <summary>
        /// sets whether or not a scrollbar is displayed
        /// </summary>
        public void SetTextBoxScrollBars(string textboxId, ENBScrollBars scrollbars)
        {
            // ENBScrollBars is cast by number onto ScrollBars for a TextBox and onto
            // RichTextBoxScrollBars for a RichTextBox.
            TextBoxBase tb = CheckTextBox(textboxId);
            if (tb is System.Windows.Forms.TextBox)
                ((System.Windows.Forms.TextBox)tb).ScrollBars = (System.Windows.Forms.ScrollBars)scrollbars;
            else if (tb is System.Windows.Forms.RichTextBox)
                ((System.Windows.Forms.RichTextBox)tb).ScrollBars = (System.Windows.Forms.RichTextBoxScrollBars)scrollbars;
        }

        /// <summary>
        /// load an RTF file into a rich text box
        /// </summary>
        public void LoadRTF(string textboxId, string rtffile)
        {
            // The file is checked before the control, so a missing file throws even when textboxId
            // is also wrong; LoadFile given only a path expects RTF content.
            if (!File.Exists(rtffile))
                throw new ArgumentException(string.Format("File {0} not found.", rtffile));

            System.Windows.Forms.RichTextBox rtb = CheckRichTextBox(textboxId);
            rtb.LoadFile(rtffile);
        }

        /// <summary>
        /// save the contents of a rich text box as RTF file
        /// </summary>
        public void SaveRTF(string textboxId, string rtffile)
        {
            // SaveFile given only a path writes RTF, replacing any existing file.
            System.Windows.Forms.RichTextBox rtb = CheckRichTextBox(textboxId);
            rtb.SaveFile(rtffile);
        }

        // get a label instance
        private System.Windows.Forms.Label CheckLabel(string labelId, string methodName)
        {
            // A LinkLabel also passes this check because it derives from Label, so the label
            // setters work on link labels too.
            System.Windows.Forms.Control control = FindControl(labelId);
            if (control == null)
                ThrowControlDoesNotExist(labelId);

            if (!(control is System.Windows.Forms.Label))
                ThrowControlHasWrongType(labelId);

            return (System.Windows.Forms.Label)control;
        }

        // get a link label instance
        private System.Windows.Forms.LinkLabel CheckLinkLabel(string labelId, string methodName)
        {
            // Only a LinkLabel passes; a plain Label throws the wrong-type exception.
            System.Windows.Forms.Control control = FindControl(labelId);
            if (control == null)
                ThrowControlDoesNotExist(labelId);

            if (!(control is System.Windows.Forms.LinkLabel))
                ThrowControlHasWrongType(labelId);

            return (System.Windows.Forms.LinkLabel)control;
        }

        public void SetLabelAutoEllipsis(string labelId, bool autoEllipsis)
        {
            System.Windows.Forms.Label lbl = CheckLabel(labelId, "SetLabelAutoEllipsis");
            lbl.AutoEllipsis = autoEllipsis;
        }

        public void SetLabelTextAlign(string labelId, ENBContentAlignment alignment)
        {
            System.Windows.Forms.Label lbl = CheckLabel(labelId, "SetLabelTextAlign");
            // ENBContentAlignment is cast by number onto ContentAlignment, so its values are taken
            // as the System.Drawing values; the image alignment setter below does the same.
            lbl.TextAlign = (System.Drawing.ContentAlignment)alignment;
        }

        public void SetLabelImageAlign(string labelId, ENBContentAlignment alignment)
        {
            System.Windows.Forms.Label lbl = CheckLabel(labelId, "SetLabelImageAlign");
            lbl.ImageAlign = (System.Drawing.ContentAlignment)alignment;
        }

        public void SetLabelFlatStyle(string labelId, ENBFlatStyle flatstyle)
        {
            System.Windows.Forms.Label lbl = CheckLabel(labelId, "SetLabelFlatStyle");
            // ENBFlatStyle is cast by number onto the WinForms FlatStyle.
            lbl.FlatStyle = (System.Windows.Forms.FlatStyle)flatstyle;
        }

        public void SetLinkLabelURL(string labelId, string url, bool startProcess)
        {
            System.Windows.Forms.LinkLabel lbl = CheckLinkLabel(labelId, "SetLinkLabelURL");
            // The URL is stored as the LinkData of the label's first link, where
            // Control_LinkClicked later reads it.
            lbl.Links[0].LinkData = url;

            ControlInfo info = FindControlInfo(lbl);
            // The record is found through the label instance, so it is the one AddControl created;
            // its StartProcess flag decides whether a left click passes the URL to Process.Start.
            info.StartProcess = startProcess;
        }

        public string GetLinkLabelURL(string labelId)
        {
            System.Windows.Forms.LinkLabel lbl = CheckLinkLabel(labelId, "SetLinkLabelURL");
            // Reads back the first link's LinkData as text, as SetLinkLabelURL stored it.
            return lbl.Links[0].LinkData.ToString();
        }

        // get the picture box instance
        private System.Windows.Forms.PictureBox CheckPicture(string pictId)
        {
            System.Windows.Forms.Control control = FindControl(pictId);
            if (control == null)
                ThrowControlDoesNotExist(pictId);

            if (!(control is System.Windows.Forms.PictureBox))
                ThrowControlHasWrongType(pictId);

            return (System.Windows.Forms.PictureBox)control;
        }

        public void SetPictureSizeMode(string pictId, ENBPictureBoxSizeMode sizeMode)
        {
            System.Windows.Forms.PictureBox pictbox = CheckPicture(pictId);
            // ENBPictureBoxSizeMode is cast by number onto PictureBoxSizeMode; AddControl starts
            // each picture box at AutoSize.
            pictbox.SizeMode = (System.Windows.Forms.PictureBoxSizeMode)sizeMode;
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Runs when the bar's collapse state changes; it resizes this control to the bar's new
        /// width and then tells the handlers.
        /// </summary>
        private void OnCollapseChanged(bool collapse)
        {
            // always using top band height, just update the width 
            naviBar.Anchor = 0;
            // Anchoring is cleared while the width changes, so resizing this control does not
            // stretch or shrink the bar with it; the anchors, and the bar's position at the
            // origin, are then restored.
            this.Width = naviBar.Width;
            naviBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            naviBar.Left = 0;
            naviBar.Top = 0;
            
            // notify the event
            if (m_events != null)
            {
                foreach (IENBControlEvents handler in m_events)
                {
                    try
                    {
                        // Each handler receives the collapse flag and the new width; if one
                        // throws, a message box shows the error and the remaining handlers still
                        // run.
                        handler.OnCollapsedChanged(collapse, this.Width);
                    }
                    catch(Exception err)
                    {
                        MessageBox.Show(string.Format("OnCollapsedChanged failed:\r\n{0}", err.Message));
                    }
                }
            }
        }

        private void ActiveBandChanged(object sender, EventArgs e)
        {
            // notify the event
            if (m_events != null)
            {
                foreach (IENBControlEvents handler in m_events)
                {
                    try
                    {
                        // The active band must be one that this control registered; a band outside
                        // m_Bands throws inside the try, so each handler gets a message box in
                        // place of the event. Otherwise each handler receives the active band's
                        // id.
                        if (!m_Bands.ContainsValue(naviBar.ActiveBand))
                            throw new InvalidOperationException("ActiveBand doesn't contain in bandlist.");
                        foreach (KeyValuePair<string, NaviBand> i in m_Bands)
                        {
                            if (i.Value.Equals(naviBar.ActiveBand))
                                handler.OnActiveBandChanged(i.Key);
                        }
                    }
                    catch(Exception err)
                    {
                        MessageBox.Show(string.Format("OnCollapsedChanged failed:\r\n{0}", err.Message));
                    }
                }
            }
        }

        private void Control_Click(object sender, EventArgs e)
        {
            // notify the event
            if (m_events != null)
            {
                // Handlers run in registration order, and an exception from one handler does not
                // stop the others.
                foreach (IENBControlEvents handler in m_events)
                {
                    try
                    {
                        // The sender is mapped back to its control id, and the check state is read
                        // for each handler; buttons and other controls that cannot be checked
                        // report false.
                        ControlInfo info = FindControlInfo((System.Windows.Forms.Control)sender);
                        handler.OnControlClick(info.ControlId, GetControlCheckState((System.Windows.Forms.Control)sender));
                    }
                    catch(Exception err)
                    {
                        MessageBox.Show(string.Format("Control_Click failed:\r\n{0}", err.Message));
                    }
                }
            }
        }

        private void Control_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Only left clicks count. The URL is started once, and only while an event handler is
            // registered.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && m_events != null)
            {
                if (m_events.Count > 0)
                {
                    try
                    {
                        // The URL is started only when SetLinkLabelURL set StartProcess for this
                        // label, and it is taken from the clicked link's LinkData; an empty or
                        // non-string value is skipped.
                        ControlInfo info = FindControlInfo((System.Windows.Forms.Control)sender);
                        if(info != null && info.StartProcess)
                        {
                            string url = e.Link.LinkData as string;
                            if (url != null && url != "")
                                Process.Start(url);
                        }
                    }
                    catch (Exception err)
                    {
                        MessageBox.Show(string.Format("Control_LinkClicked failed:\r\n{0}", err.Message));
                    }
                }
            }
        }


        /// <summary>
        /// handle the tree node afters select
        /// </summary>
        private void Control_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // notify the event
            if (m_events != null)
            {
                // Each handler receives the selected node's Name as the id and the node's Checked
                // state.
                foreach (IENBControlEvents handler in m_events)
                {
                    try
                    {
                        handler.OnControlClick(e.Node.Name, e.Node.Checked);
                    }
                    catch(Exception err)
                    {
                        MessageBox.Show(string.Format("OnControlClick failed:\r\n{0}", err.Message));
                    }
                }
            }
        }

        /// <summary>
        /// handle the events from property grids
        /// </summary>
        private object PropertyGrid_GetValue(string pgId, string prop)
        {
            // The first handler that returns without throwing decides the value, and later
            // handlers are not asked. If a handler throws, a message box shows the error and the
            // next one is tried. With no handlers, or when all of them throw, the grid gets null.
            if (m_events != null)
            {
                foreach (IENBControlEvents handler in m_events)
                {
                    try
                    {
                        return handler.OnGetPropertyValue(pgId, prop);
                    }
                    catch(Exception err)
                    {
                        MessageBox.Show(string.Format("OnGetPropertyValue failed:\r\n{0}", err.Message));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// handle the events from property grids
        /// </summary>
        private void PropertyGrid_SetValue(string pgId, string prop, object value)
        {
            if (m_events != null)
            {
                foreach (IENBControlEvents handler in m_events)
                {
                    try
                    {
                        // value is passed by ref, so a handler can change it and the next handler
                        // sees the changed value; the final value does not flow back to the bag,
                        // since this method returns nothing.
                        handler.OnSetPropertyValue(pgId, prop, ref value);
                    }
                    catch(Exception err)
                    {
                       MessageBox.Show(string.Format("OnSetPropertyValue failed:\r\n{0}", err.Message));
                    }
                }
            }
        }

        #endregion

        #region Layout persistent
        /// <summary>
        /// Serializes the bar's current Settings object as XML; FileMode.Create replaces any
        /// existing file with that name.
        /// </summary>
        public void SaveSettings(string filename)
        {
            NaviBarSettings settings = naviBar.Settings;

            XmlSerializer xmlSer = new XmlSerializer(typeof(NaviBarSettings));
            FileStream stream = new FileStream(filename, FileMode.Create);
            xmlSer.Serialize(stream, settings);
            stream.Close();
        }

        /// <summary>
        /// A missing file is ignored and leaves the bar as it is; the deserialized settings are
        /// assigned to the bar, and ApplySettings runs after that.
        /// </summary>
        public void LoadSettings(string filename)
        {
            if (File.Exists(filename))
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(NaviBarSettings));
                FileStream stream = new FileStream(filename, FileMode.Open);
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // The reader rejects DTDs and has no resolver, so no external document is loaded
                // while reading. A file that cannot be deserialized makes XmlSerializer throw, and
                // ApplySettings does not run.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                // The file is closed even when it can't be read as settings.
                using (stream)
                using (XmlReader reader = XmlReader.Create(stream, readerSettings))
                    naviBar.Settings = (NaviBarSettings)xmlSer.Deserialize(reader);
                naviBar.ApplySettings();
            }
        }

        #endregion

        #region Options Layout overlay
        public void ChangeOptionsMenuText(ENBOptionsItemIndex index, string newText)
        {
            // The bar's NaviLayout is cast to NaviLayoutOff, so any other layout object throws
            // InvalidCastException; an index outside the four handled values changes nothing.
            NaviLayoutOff overlay = (NaviLayoutOff)this.naviBar.NaviLayout;
            switch (index)
            {
            case ENBOptionsItemIndex.ShowMoreButtons:
                overlay.miShowMoreButtons.Text = newText;
                break;
            case ENBOptionsItemIndex.ShowLessButtons:
                overlay.miShowLessButtons.Text = newText;
                break;
            case ENBOptionsItemIndex.ShowMoreOptions:
                overlay.miShowMoreOptions.Text = newText;
                break;
            case ENBOptionsItemIndex.AddOrRemoveButtons:
                overlay.miAddOrRemoveButtons.Text = newText;
                break;
            }
        }

        /// <summary>
        /// Integer form for COM clients; the number is cast to ENBOptionsItemIndex without a range
        /// check, so an unknown number falls through the switch and does nothing.
        /// </summary>
        public void ChangeOptionsMenuText(int index, string newText)
        {
            ChangeOptionsMenuText((ENBOptionsItemIndex)index, newText);
        }

        public void SetOptionsMenuVisible(bool visible)
        {
            this.naviBar.ShowMoreOptionsButton = visible;
        }
        #endregion

        #region Resource management

        /// <summary>
        /// Module handle that GetHImage uses to load images whose names start with a tilde; it is
        /// zero until SetAppInstance is called.
        /// </summary>
        private IntPtr AppInstance
        {
            get
            {
                return m_AppInstance;
            }
            set
            {
                m_AppInstance = value;
            }
        }

        public void SetAppInstance(IntPtr hInstance)
        {
            AppInstance = hInstance;
        }
        /// <summary>
        /// Integer overload for COM clients; the handle is wrapped in an IntPtr and stored through
        /// the other overload.
        /// </summary>
        public void SetAppInstance(int hInstance)
        {
            SetAppInstance(new IntPtr(hInstance));
            CheckLoadImages("RT_ICON");
        }

        private void CheckLoadImages(PInvoker.ResType restype)
        {
        }
        private void CheckLoadImages(string restype)
        {
        }

        /// <summary>
        /// SetAppInstance must be called first, since a zero handle throws NullReferenceException.
        /// imageType is passed to LoadImage, with GetImageFromString using 1 for icons and 0 for
        /// bitmaps, and it treats IntPtr.Zero as not found.
        /// </summary>
        public IntPtr GetHImage(string imageName, uint imageType)
        {
            if (AppInstance == IntPtr.Zero)
                throw new NullReferenceException("AppInstance is zero.");

            return PInvoker.LoadImage(AppInstance, imageName, imageType, 0, 0, 0);
        }

        // helper function to extract image from resources
        private Image GetImageFromString(string imageName)
        {
            // A name without a leading tilde is loaded from disk with Image.FromFile. A tilde name
            // is looked up as a resource of AppInstance after the tilde is dropped and dots are
            // replaced with underscores, so ~open.ico becomes open_ico. An icon is tried first,
            // then a bitmap, and the result is null when neither loads.
            if (imageName == null || string.IsNullOrEmpty(imageName))
                return null;
            else if (imageName[0] != '~')
                return Image.FromFile(imageName);
            else
            {
                string image = imageName.Substring(1);
                image = image.Replace('.', '_');

                // read image bitmap from resources using resource name
                Image img = null;
                IntPtr hImg = GetHImage(image, 1u); // icon
                if (hImg != IntPtr.Zero)
                {
                    img = Bitmap.FromHicon(hImg);
                    PInvoker.DestroyIcon(hImg);
                }
                else
                {
                    hImg = GetHImage(image, 0u); // bitmap
                    if (hImg != IntPtr.Zero)
                    {
                        // FromHbitmap creates a managed copy of the bitmap, so the GDI handle is
                        // deleted right after it; the icon branch above likewise destroys its
                        // handle once the bitmap has been made from it.
                        img = Image.FromHbitmap(hImg);
                        PInvoker.DeleteObject(hImg);
                    }
                }
                return img;
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container created in InitializeComponent before the base class disposes
            // the control itself; when disposing is false, only the base call runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.naviBar = new NaviBarEx(components);
            ((System.ComponentModel.ISupportInitialize)(this.naviBar)).BeginInit();
            this.SuspendLayout();
            // 
            // naviBar
            // 
            this.naviBar.ActiveBand = null;
            this.naviBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.naviBar.Location = new System.Drawing.Point(0, 0);
            this.naviBar.Name = "naviBar";
            this.naviBar.Size = new System.Drawing.Size(245, 374);
            this.naviBar.TabIndex = 0;
            this.naviBar.Text = "naviBar1";
            naviBar.OnCollapseChanged += OnCollapseChanged;
            // 
            // UserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.naviBar);
            this.Name = "ENBBaseControl";
            this.Size = new System.Drawing.Size(245, 374);
            ((System.ComponentModel.ISupportInitialize)(this.naviBar)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
