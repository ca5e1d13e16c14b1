namespace valleza.Plugins {
    using System.Reflection;
    using System.Windows.Controls;
    using System.Xaml;
    using System.Xaml.Permissions;

    public partial class CFCarousel {
        internal CFCarouselPanel carouselPanelElement;
        internal System.Windows.Controls.Image overlayImage;
        private bool contentLoaded;

        /// <summary>
        /// Builds the control's visual tree from Carousel.xaml. The XAML is not compiled to BAML
        /// here: the library carries it as a resource and loads it into this instance, with its
        /// event attributes joined to the handlers of this class and its named elements to the
        /// fields above.
        /// </summary>
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            Assembly assembly = typeof(CFCarousel).Assembly;
            using (System.IO.Stream xaml = assembly.GetManifestResourceStream("valleza.Plugins.Carousel.xaml")) {
                XamlSchemaContext schema = System.Windows.Markup.XamlReader.GetWpfSchemaContext();
                XamlXmlReaderSettings readerSettings = new XamlXmlReaderSettings();
                // The carousel panel type is internal to this assembly.
                readerSettings.LocalAssembly = assembly;
                XamlObjectWriterSettings writerSettings = new XamlObjectWriterSettings();
                writerSettings.RootObjectInstance = this;
                // CFCarouselPanel and the event handlers are not public.
                writerSettings.AccessLevel = XamlAccessLevel.AssemblyAccessTo(assembly);
                using (XamlXmlReader reader = new XamlXmlReader(xaml, schema, readerSettings))
                using (XamlObjectWriter writer = new XamlObjectWriter(schema, writerSettings)) {
                    reader.Read();
                    while (!reader.IsEof) {
                        // x:Class only names the class the tree is loaded into (this one).
                        if (reader.NodeType == XamlNodeType.StartMember && reader.Member == XamlLanguage.Class) {
                            reader.Skip();
                        }
                        else {
                            writer.WriteNode(reader);
                            reader.Read();
                        }
                    }
                    carouselPanelElement = (CFCarouselPanel)writer.RootNameScope.FindName("carouselPanelElement");
                    overlayImage = (System.Windows.Controls.Image)writer.RootNameScope.FindName("overlayImage");
                }
            }
        }

        /// <summary>
        /// Redraws the button images after a command was enabled or disabled.
        /// </summary>
        public void redrawCarousel() {
            RefreshButtonImages();
        }
    }
}
