namespace makaleAiBot.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("makaleAiBot.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap gradient__8_
        {
            get
            {
                object obj = ResourceManager.GetObject("gradient (8)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__2___1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (2) (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__3___1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (3) (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__4___1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (4) (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__5___1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (5) (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__6___1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (6) (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__7___1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (7) (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__7___1_1
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (7) (1)1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap rica_ederim_hocam__8___1_
        {
            get
            {
                object obj = ResourceManager.GetObject("rica ederim hocam (8) (1)", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
