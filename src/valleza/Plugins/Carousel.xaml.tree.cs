namespace valleza.Plugins {
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class CFCarousel {
        internal CFCarouselPanel XamCarouselPanel1;
        internal System.Windows.Controls.Image image1;
        private bool contentLoaded;

        /// <summary>
        /// Builds the tree that Carousel.xaml describes (a grid holding the carousel panel and an
        /// image), since the XAML is not compiled into the library.
        /// </summary>
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            Grid grid = new Grid();
            XamCarouselPanel1 = new CFCarouselPanel();
            XamCarouselPanel1.AddHandler(CommandManager.ExecutedEvent, new ExecutedRoutedEventHandler(OnCommandExecuted));
            grid.Children.Add(XamCarouselPanel1);
            image1 = new System.Windows.Controls.Image();
            grid.Children.Add(image1);
            this.Content = grid;
        }

        /// <summary>
        /// Redraws the button images after a command was enabled or disabled.
        /// </summary>
        public void redrawCarousel() {
            RefreshButtonImages();
        }
    }
}
