// Stand-in for namespaces of the Zenrolor framework that the plug-in imports but takes nothing from.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Gui { internal static class NamespaceMarker { } }

namespace Zenrolor.PlugIn { internal static class NamespaceMarker { } }
