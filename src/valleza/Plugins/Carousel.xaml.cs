/*
 * Hosts an Infragistics carousel panel in a WPF user control and fills it with image buttons, each
 * of which may carry a CML command string in its Tag. Each button and its image path are kept at
 * the same index in two lists, so buttons added, or sizes set, before the panel exists can be
 * applied in OnCarouselLoaded. OnCarouselLoaded finds the panel in the visual tree and adds every
 * stored button to it. Clicks and Return key presses set CMLAction from the button's tag and pass
 * a built Windows Forms mouse event to pluginOwner. Panel moves go to CarouselMoveFnc, which
 * scrolls past untagged buttons and redraws the buttons around the centre. That redraw swaps in
 * "_down"/".down" or "_disabled"/".disabled" variants of an image file when such a file exists.
 */
namespace valleza.Plugins {
    using System;
    using System.IO;
    using System.Runtime;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using Infragistics.Windows.Controls;
    using System.Collections;
    using static CFControls;
    
    
    /// <summary>
    /// CFCarousel
    /// </summary>
    public partial class CFCarousel : System.Windows.Controls.UserControl {
        /// <summary>
        /// Null until OnCarouselLoaded finds the panel. While it is null, the public members return
        /// defaults or leave the panel alone.
        /// </summary>
        private CFCarouselPanel carouselPanel;
        /// <summary>
        /// Parallel to buttonImages: the Image at index i shows the file whose path is at index i
        /// there. Both lists are created on the first AddButton and emptied together by
        /// ClearButtons.
        /// </summary>
        private System.Collections.ArrayList buttons;
        private System.Collections.ArrayList buttonImages;
        /// <summary>
        /// Size.Empty means no size is waiting. A waiting size is applied to the panel and reset in
        /// OnCarouselLoaded.
        /// </summary>
        private System.Windows.Size pendingItemSize;
        /// <summary>
        /// Null means no path is waiting. It is applied and cleared in OnCarouselLoaded.
        /// </summary>
        private System.Windows.Shapes.Shape pendingItemPath;
        /// <summary>
        /// Holds the first value given to CMLAction while this is still "". The click and key
        /// handlers use it when a button has no tag.
        /// </summary>
        private string defaultCMLAction;
        private string cmlAction;
        /// <summary>
        /// Direction of the last ScrollLeft or ScrollRight call. CarouselMoveFnc repeats it to pass
        /// over buttons without a command.
        /// </summary>
        private bool scrollingLeft;
        /// <summary>
        /// Maps a command tag to the child index it was added at. Re-adding the same tag overwrites
        /// the earlier index.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, int> buttonIndexes;
        /// <summary>
        /// Supplies the rectangle behind Bounds, and OnCarouselLoaded reads Panel.Bounds. It must
        /// therefore be set before either is used.
        /// </summary>
        protected internal CFControls.CFPanel Panel;

        /// <summary>
        /// Both offsets read as 0 until the panel has loaded.
        /// </summary>
        public double HorizontalOffset {
            get {
                if(carouselPanel != null){
                    return carouselPanel.HorizontalOffset;
                }
                return 0;
            }
        }
        
        public double VerticalOffset {
            get {
                if(carouselPanel != null){
                    return carouselPanel.VerticalOffset;
                }
                return 0;
            }
        }
        
        public event CarouselMoveHandler CarouselMove;

        /// <summary>
        /// The default is captured only once it is non-empty. For example, setting "A" and then "B"
        /// leaves the default at "A". Setting "" first keeps the default empty, so the next
        /// non-empty value becomes the default.
        /// </summary>
        public string CMLAction {
            get {
                return cmlAction;
            }
            set {
                cmlAction = value;
                if(defaultCMLAction == ""){
                    defaultCMLAction = value;
                }
            }
        }
        
        /// <summary>
        /// The setter sizes this control to the rectangle and makes the panel 60 larger in each
        /// direction with -30 margins. The panel then overhangs by 30 on every side: 400x200 gives
        /// a 460x260 panel. OnCarouselLoaded applies the same sizing.
        /// </summary>
        public System.Drawing.Rectangle Bounds {
            get {
                return Panel.Bounds;
            }
            set {
                Panel.Bounds = value;
                this.Height = Panel.Bounds.Height;
                this.Width = Panel.Bounds.Width;
                if(carouselPanel != null){
                    carouselPanel.Margin = new Thickness(-30, -30, -30, -30);
                    carouselPanel.Height = Panel.Bounds.Height + 60;
                    carouselPanel.Width = Panel.Bounds.Width + 60;
                }
            }
        }
        
        /// <summary>
        /// The panel's current item, or 3 before load. Callers treat it as 1-based, indexing
        /// buttons[CurrentButton - 1].
        /// </summary>
        public int CurrentButton {
            get {
                if(carouselPanel != null){
                    return carouselPanel.CurrentItem;
                }
                return 3;
            }
        }
        
        /// <summary>
        /// The setter always records the value as pending, even after load. OnCarouselLoaded clears
        /// it once it has been applied.
        /// </summary>
        public System.Windows.Shapes.Shape ItemPath {
            get {
                if(carouselPanel != null){
                    return carouselPanel.ViewSettings.ItemPath;
                }
                return null;
            }
            set {
                pendingItemPath = value;
                if(carouselPanel != null){
                    carouselPanel.ViewSettings.ItemPath = value;
                }
            }
        }
        
        /// <summary>
        /// The getter looks in order at the live panel, the pending size, and then the 170x150
        /// default. AddButton sizes each new Image from this value at the moment it is added.
        /// </summary>
        public Size ImageItemSize {
            get {
                if(carouselPanel != null){
                    return carouselPanel.ViewSettings.ItemSize;
                }
                // Before the panel is available, the size already given (applied on load).
                if (pendingItemSize != System.Windows.Size.Empty) {
                    return pendingItemSize;
                }
                return new Size(170, 150);
            }
            set {
                pendingItemSize = value;
                if(carouselPanel != null){
                    carouselPanel.ViewSettings.ItemSize = value;
                }
            }
        }

        public int HoldTime;
        
        public int HoldParam;
        
        public string CMLHoldAction;
        
        public bool carouselEnabled;
        
        public int ButtonCount;
        
        public SkinReader pluginSkinReader;

        public CFPlugin pluginOwner;
        
        /// <summary>
        /// The sentinels are set before InitializeComponent, so anything triggered during
        /// initialisation sees "nothing pending" and empty actions.
        /// </summary>
        public CFCarousel() {
            pendingItemSize = System.Windows.Size.Empty;
            defaultCMLAction = "";
            cmlAction = "";
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Does nothing before load: the lists and ButtonCount are kept, so buttons added earlier
        /// still appear when the panel loads. After load it empties the children and both lists and
        /// resets scrolling to the start.
        /// </summary>
        public void ClearButtons() {
            if(carouselPanel != null){
                if(this.carouselPanel.ChildElements != null){
                    this.carouselPanel.ChildElements.Clear();
                    carouselPanel.SetHorizontalOffset(0);
                    carouselPanel.SetVerticalOffset(0);
                    ButtonCount = 0;
                    if(buttons != null){
                        buttons.Clear();
                    }
                    if(buttonImages != null){
                        buttonImages.Clear();
                    }
                }
            }
        }
        
        /// <summary>
        /// A null path returns before logging. The bitmap is set up between BeginInit and EndInit,
        /// so UriSource and CacheOption take effect together. A tag is set only for a non-empty
        /// command. Before load the button is only stored; after load it is also added to the panel
        /// and the centre images are redrawn. Errors are logged, not thrown.
        /// </summary>
        public void AddButton(string imgpath, string cmlcommand) {
            if(imgpath == null){
                return ;
            }
            CFTools.writeLog("CFCAROUSEL", "AddButton", imgpath);
            try {
                // An empty path or a path to a missing file adds nothing, before or after load, so
                // buttons and buttonImages stay in step with the panel's children.
                if (imgpath == "" || !File.Exists(imgpath)) {
                    return ;
                }
                System.Windows.Controls.Image button = new System.Windows.Controls.Image();
                if (imgpath != "") {
                    System.Uri uriSource = new System.Uri(imgpath, UriKind.Absolute);
                    System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = uriSource;
                    button.Width = ImageItemSize.Width;
                    button.Height = ImageItemSize.Height;
                    button.Source = bitmapImage;
                    if(cmlcommand != null && cmlcommand != ""){
                        button.Tag = cmlcommand;
                    }
                    bitmapImage.CacheOption = BitmapCacheOption.Default;
                    bitmapImage.EndInit();
                    if(buttons == null){
                        buttons = new System.Collections.ArrayList();
                    }
                    if(buttonImages == null){
                        buttonImages = new System.Collections.ArrayList();
                    }
                    buttons.Add(button);
                    buttonImages.Add(imgpath);
                }
                // With no panel yet, OnCarouselLoaded adds the stored button later, so it is not
                // added here.
                if(carouselPanel != null) {
                    AddXamButton(button);
                    carouselPanel.UpdateItems();
                    UpdateSelectedButton();
                }
            } catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Finds the 1-based centre index as FirstVisibleItemIndex + ItemsPerPageResolved / 2,
        /// wrapped once by the total count, plus one. It then redraws three children: the one
        /// before the centre, the centre and the one after. For example, first visible 4, 5 per
        /// page and 6 items give 4+2=6, which wraps to 0 and becomes 1; the children redrawn are
        /// then 5, 0 and 1.
        /// </summary>
        public void UpdateSelectedButton() {
            try {
                int idxOfSelectedButton = carouselPanel.FirstVisibleItemIndex + carouselPanel.ItemsPerPageResolved / 2;
                if(idxOfSelectedButton >= carouselPanel.GetTotalItemCount()) {
                    idxOfSelectedButton -= carouselPanel.GetTotalItemCount();
                }
                idxOfSelectedButton += 1;
                // Every list must hold at least the 1-based index, so the centre child (index - 1)
                // is in range. A null panel throws above and is swallowed by the outer catch.
                if( buttons != null && 
                    buttonImages != null &&
                    buttons.Count >= idxOfSelectedButton &&
                    buttonImages.Count >= idxOfSelectedButton && carouselPanel != null &&
                    this.carouselPanel.ChildElements != null &&
                    this.carouselPanel.ChildElements.Count >= idxOfSelectedButton) {
                    int idx;
                    Infragistics.Windows.Controls.CarouselPanelItem cpi = null;
                    string imgpath;
                    // Index -1 wraps to the last entry. The neighbour shows its plain image unless
                    // its command is disabled.
                    idx = idxOfSelectedButton - 2;
                    if(idx < 0) {
                        idx = buttonImages.Count - 1;
                    }
                    try {
                        cpi = this.carouselPanel.ChildElements[idx] as Infragistics.Windows.Controls.CarouselPanelItem;
                        imgpath = (string)buttonImages[idx];
                        if(!pluginOwner.CF3_getCMLCommandEnabled(Convert.ToString(((System.Windows.Controls.Image)cpi.Content).Tag))) {
                            imgpath = (string)buttonImages[idx];
                            // "x/b.png" becomes "x/b_disabled.png", then "x/b.disabled.png", then
                            // the plain path, taking the first that exists.
                            imgpath = imgpath.Insert(imgpath.LastIndexOf('.'), "_disabled");
                            if(!File.Exists(imgpath)) {
                                imgpath = imgpath.Replace("_disabled", ".disabled");
                            }
                            if(!File.Exists(imgpath)) {
                                imgpath = (string)buttonImages[idx];
                            }
                        }
                        ((System.Windows.Controls.Image)cpi.Content).Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgpath, UriKind.Absolute));
                    }
                    catch (Exception ex) {
                        CFTools.writeError(ex.Message, ex.StackTrace);
                    }
                    // The centre starts from its "_down" or ".down" variant. If its command is
                    // disabled, the disabled variant replaces it instead. Steps outside the inner
                    // try blocks fall to the outer catch, which quietly ends the whole update.
                    idx = idxOfSelectedButton - 1;
                    imgpath = (string)buttonImages[idx];
                    imgpath = imgpath.Insert(imgpath.LastIndexOf('.'), "_down");
                    if(!File.Exists(imgpath)) {
                        imgpath = imgpath.Replace("_down", ".down");
                    }
                    if(!File.Exists(imgpath)) {
                        imgpath = (string)buttonImages[idx];
                    }
                    try {
                        cpi = this.carouselPanel.ChildElements[idx] as Infragistics.Windows.Controls.CarouselPanelItem;
                        if(!pluginOwner.CF3_getCMLCommandEnabled(Convert.ToString(((System.Windows.Controls.Image)cpi.Content).Tag))) {
                            imgpath = (string)buttonImages[idx];
                            imgpath = imgpath.Insert(imgpath.LastIndexOf('.'), "_disabled");
                            if(!File.Exists(imgpath)) {
                                imgpath = imgpath.Replace("_disabled", ".disabled");
                            }
                            if(!File.Exists(imgpath)) {
                                imgpath = (string)buttonImages[idx];
                            }
                        }
                        ((System.Windows.Controls.Image)cpi.Content).Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgpath, UriKind.Absolute));
                    }
                    catch (Exception ex) {
                        CFTools.writeError(ex.Message, ex.StackTrace);
                    }
                    // Going past the last entry wraps to 0. Each neighbour has its own try, so one
                    // failure is logged and the other images still update.
                    idx = idxOfSelectedButton;
                    if(idx > buttonImages.Count - 1) {
                        idx = 0;
                    }
                    try {
                        cpi = this.carouselPanel.ChildElements[idx] as Infragistics.Windows.Controls.CarouselPanelItem;
                        imgpath = (string)buttonImages[idx];
                        if(!pluginOwner.CF3_getCMLCommandEnabled(Convert.ToString(((System.Windows.Controls.Image)cpi.Content).Tag))) {
                            imgpath = imgpath.Insert(imgpath.LastIndexOf('.'), "_disabled");
                            if(!File.Exists(imgpath)) {
                                imgpath = imgpath.Replace("_disabled", ".disabled");
                            }
                            if(!File.Exists(imgpath)) {
                                imgpath = (string)buttonImages[idx];
                            }
                        }
                        ((System.Windows.Controls.Image)cpi.Content).Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgpath, UriKind.Absolute));
                    }
                    catch (Exception ex) {
                        CFTools.writeError(ex.Message, ex.StackTrace);
                    }
                }
            }
            catch {
            }
        }
        
        /// <summary>
        /// Ignored before load.
        /// </summary>
        public void SetOffset(double horizontal, double vertical) {
            if(carouselPanel == null){
                return ;
            }
            carouselPanel.SetHorizontalOffset(horizontal);
            carouselPanel.SetVerticalOffset(vertical);
        }
        
        /// <summary>
        /// The direction is recorded first, so CarouselMoveFnc, which handles the panel's
        /// CarouselMove, repeats this direction when it skips a button.
        /// </summary>
        public void ScrollLeft() {
            scrollingLeft = true;
            if(carouselPanel != null){
                carouselPanel.LineLeft();
            }
        }
        
        public void ScrollRight() {
            scrollingLeft = false;
            if(carouselPanel != null){
                carouselPanel.LineRight();
            }
        }
        
        /// <summary>
        /// Adds the tag or replaces its index; the last call for a tag wins.
        /// </summary>
        private void SetButtonIndex(string cmlcommand, int index) {
            if(buttonIndexes == null){
                buttonIndexes = new System.Collections.Generic.Dictionary<string, int>();
            }
            if(buttonIndexes.ContainsKey(cmlcommand)){
                buttonIndexes[cmlcommand] = index;
            }
            else{
                buttonIndexes.Add(cmlcommand, index);
            }
        }
        
        /// <summary>
        /// Replaces the image of the first child whose tag matches the command case-insensitively.
        /// A missing file, no match or any exception changes nothing.
        /// </summary>
        private void SetButtonImage(string imgpath, string cmlcommand) {
            try {
                if (File.Exists(imgpath)) {
                    int idx = -1;
                    Infragistics.Windows.Controls.CarouselPanelItem cpi = null;
                    for (int i = 0; i < this.carouselPanel.ChildElements.Count; i++) {
                        cpi = this.carouselPanel.ChildElements[i] as Infragistics.Windows.Controls.CarouselPanelItem;
                        if(Convert.ToString(((System.Windows.Controls.Image)cpi.Content).Tag).ToLower() == cmlcommand.ToLower()) {
                            idx = i;
                            break;
                        }
                    }
                    if (idx >= 0) {
                        cpi = this.carouselPanel.ChildElements[idx] as Infragistics.Windows.Controls.CarouselPanelItem;
                        ((System.Windows.Controls.Image)cpi.Content).Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgpath, UriKind.Absolute));
                    }
                }
            }
            catch {
            }
        }
        
        /// <summary>
        /// Redraws every child using the same centre computation as UpdateSelectedButton. A child
        /// with a disabled command gets a disabled variant; otherwise the centre (i ==
        /// idxOfSelectedButton - 1) gets a down variant; all others get their plain file. The image
        /// is set only if the chosen file exists. An exception, such as fewer paths than children,
        /// stops the loop quietly.
        /// </summary>
        internal void RefreshButtonImages() {
            try {
                if(this.buttons != null && 
                    this.buttonImages != null && this.carouselPanel != null &&
                    this.carouselPanel.ChildElements != null && carouselPanel.ChildElements.Count >= 1) {
                    string imgpath;
                    Infragistics.Windows.Controls.CarouselPanelItem cpi;
                    int idxOfSelectedButton = this.carouselPanel.FirstVisibleItemIndex + this.carouselPanel.ItemsPerPageResolved / 2;
                    if(idxOfSelectedButton >= this.carouselPanel.GetTotalItemCount()) {
                        idxOfSelectedButton -= this.carouselPanel.GetTotalItemCount();
                    }
                    idxOfSelectedButton += 1;
                    for (int i = 0; i < this.carouselPanel.ChildElements.Count; i++) {
                        cpi = this.carouselPanel.ChildElements[i] as Infragistics.Windows.Controls.CarouselPanelItem;
                        imgpath = (string)buttonImages[i];
                        if(!pluginOwner.CF3_getCMLCommandEnabled(Convert.ToString(((System.Windows.Controls.Image)cpi.Content).Tag))) {
                            imgpath = imgpath.Insert(imgpath.LastIndexOf('.'), "_disabled");
                            if(!File.Exists(imgpath)) {
                                imgpath = imgpath.Replace("_disabled", ".disabled");
                            }
                        }
                        else if (i == idxOfSelectedButton - 1) {
                            imgpath = imgpath.Insert(imgpath.LastIndexOf('.'), "_down");
                            if(!File.Exists(imgpath)) {
                                imgpath = imgpath.Replace("_down", ".down");
                            }
                        }
                        if (File.Exists(imgpath)) {
                            try {
                                ((System.Windows.Controls.Image)cpi.Content).Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgpath, UriKind.Absolute));
                            }
                            catch {
                            }
                        }
                    }
                }
            }
            catch {
            }
        }
        
        /// <summary>
        /// The code expects the new child at the returned index to be a CarouselPanelItem whose
        /// Content is the Image. ButtonCount counts only buttons actually added to the panel.
        /// </summary>
        private void AddXamButton(System.Windows.Controls.Image button) {
            CFTools.writeLog("CAROUSEL", "AddXamButton", "");
            if(carouselPanel == null || this.carouselPanel.ChildElements == null){
                return ;
            }
            // Removing before adding keeps a button re-added by OnCarouselLoaded to one handler
            // of each kind.
            ButtonCount++;
            button.MouseDown -= new System.Windows.Input.MouseButtonEventHandler(OnButtonMouseDown);
            button.MouseUp -= new System.Windows.Input.MouseButtonEventHandler(OnButtonMouseUp);
            button.MouseDown += new System.Windows.Input.MouseButtonEventHandler(OnButtonMouseDown);
            button.MouseUp += new System.Windows.Input.MouseButtonEventHandler(OnButtonMouseUp);
            int idx = carouselPanel.ChildElements.Add(button);
            Infragistics.Windows.Controls.CarouselPanelItem cpi = this.carouselPanel.ChildElements[idx] as Infragistics.Windows.Controls.CarouselPanelItem;
            if (((System.Windows.Controls.Image)cpi.Content).Tag != null){
                // Only tagged buttons get an entry in buttonIndexes.
                SetButtonIndex(((System.Windows.Controls.Image)cpi.Content).Tag.ToString(), idx);
            }
        }
        
        /// <summary>
        /// Finds the first button whose tag matches CMLAction case-insensitively. It then calls
        /// LineLeft once for each place that button's 0-based index is below the centre
        /// (CurrentButton - 1), or LineRight for each place above it. For example, button 1 with
        /// CurrentButton 4 means centre 3, so LineLeft runs twice. The centre is read once before
        /// moving.
        /// </summary>
        private void SelectedToCenter() {
            CFTools.writeLog("CAROUSEL", "SelectedToCenter", "");
            if(carouselPanel == null || this.carouselPanel.ChildElements == null){
                return;
            }
            try {
                int selectedButtonIdx = -1;
                int centerButtonIdx = this.CurrentButton - 1;
                Image tmpButton;
                for (int i = 0; i < buttons.Count; i++) {
                    tmpButton = (Image)buttons[i];
                    if(tmpButton.Tag != null && tmpButton.Tag.ToString().ToUpper() == CMLAction.ToUpper()) {
                        selectedButtonIdx = i;
                        break;
                    }
                }
                if(selectedButtonIdx != -1 && selectedButtonIdx < buttons.Count) {
                    for (int i = selectedButtonIdx; i < centerButtonIdx; i++) {
                        this.carouselPanel.LineLeft();
                    }
                    for (int i = selectedButtonIdx; i > centerButtonIdx; i--) {
                        this.carouselPanel.LineRight();
                    }
                }
            }
            catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Acts on the left button only. CMLAction is set before SelectedToCenter, which reads it,
        /// and before pluginOwner is called. The event passed on reports a left click one pixel
        /// inside the top-left corner of Bounds, with 0 clicks and 0 delta.
        /// </summary>
        private void OnButtonMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                if(e.ChangedButton == System.Windows.Input.MouseButton.Left) {
                    Image imgBtn = (Image)sender;
                    if(imgBtn.Tag != null && (string)imgBtn.Tag != "") {
                        this.CMLAction = (string)imgBtn.Tag;
                    }
                    else {
                        this.CMLAction = defaultCMLAction;
                    }
                    SelectedToCenter();
                    System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, this.Bounds.X + 1, this.Bounds.Y + 1, 0);
                    pluginOwner.OnCarouselMouseUp(sender, args);
                }
            }
            catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Does the same as OnButtonMouseUp but without centring, and forwards to
        /// OnCarouselMouseDown.
        /// </summary>
        private void OnButtonMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                if(e.ChangedButton == System.Windows.Input.MouseButton.Left) {
                    Image imgBtn = (Image)sender;
                    if(imgBtn.Tag != null && (string)imgBtn.Tag != "") {
                        this.CMLAction = (string)imgBtn.Tag;
                    }
                    else {
                        this.CMLAction = defaultCMLAction;
                    }
                    System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, this.Bounds.X + 1, this.Bounds.Y + 1, 0);
                    pluginOwner.OnCarouselMouseDown(sender, args);
                }
            }
            catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// button is 1-based. An untagged button, or an index past the end, triggers another scroll
        /// in the same direction and returns without raising CarouselMove, so the carousel does not
        /// stop on it. A negative index also throws, but the range check in the catch is false, so
        /// that move is still reported.
        /// </summary>
        private void CarouselMoveFnc(int button) {
            CFTools.writeLog("CAROUSEL", "CarouselMoveFnc", "");
            try {
                try {
                    Image btn = (Image)buttons[button - 1];
                    if(btn.Tag == null || (string)btn.Tag == "") {
                        if(scrollingLeft) {
                            this.ScrollLeft();
                        }
                        else {
                            this.ScrollRight();
                        }
                        return ;
                    }
                }
                catch {
                    if(button -1 >= buttons.Count){
                        if(scrollingLeft) {
                            this.ScrollLeft();
                        }
                        else {
                            this.ScrollRight();
                        }
                        return ;
                    }
                }
                // Subscribers are told of the move before the centre images are redrawn.
                if(CarouselMove != null) {
                    CarouselMove(button);
                }
                this.UpdateSelectedButton();
            }
            catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        private void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e) {
        }
        
        /// <summary>
        /// Return acts on the centre button (CurrentButton, 1-based) like a click. It sets
        /// CMLAction and forwards a mouse-up, and Handled stops the key from being processed
        /// further.
        /// </summary>
        private void OnPreviewKeyUp(object sender, KeyEventArgs e) {
            CFTools.writeLog("CAROUSEL", "OnPreviewKeyUp", "", CFTools.DebugLevel.TWO);
            try {
                if(e.Key == Key.Return || e.Key == Key.Return) {
                    Image imgBtn = (Image)buttons[this.CurrentButton - 1];
                    if(imgBtn.Tag != null && (string)imgBtn.Tag != "") {
                        this.CMLAction = (string)imgBtn.Tag;
                    }
                    else {
                        this.CMLAction = defaultCMLAction;
                    }
                    System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, this.Bounds.X + 1, this.Bounds.Y + 1, 0);
                    this.pluginOwner.OnCarouselMouseUp(sender, args);
                    e.Handled = true;
                }
            }
            catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// The key-down counterpart forwards a mouse-down, so a key press and release map onto a
        /// click's down and up.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e) {
            CFTools.writeLog("CAROUSEL", "OnPreviewKeyDown", "", CFTools.DebugLevel.TWO);
            try {
                if(e.Key == Key.Return || e.Key == Key.Return) {
                    Image imgBtn = (Image)buttons[this.CurrentButton - 1];
                    if(imgBtn.Tag != null && (string)imgBtn.Tag != "") {
                        this.CMLAction = (string)imgBtn.Tag;
                    }
                    else {
                        this.CMLAction = defaultCMLAction;
                    }
                    System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, this.Bounds.X + 1, this.Bounds.Y + 1, 0);
                    this.pluginOwner.OnCarouselMouseDown(sender, args);
                    e.Handled = true;
                }
            }
            catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Searches below sender for the panel. A panel found that is not a CFCarouselPanel makes
        /// the cast throw, and the error is logged. Pending settings are applied first, then the
        /// children are cleared and rebuilt from buttons, so they match the lists index for index.
        /// </summary>
        private void OnCarouselLoaded(object sender, RoutedEventArgs e) {
            CFTools.writeLog("CAROUSEL", "OnCarouselLoaded", "");
            try {
                carouselPanel = (CFCarouselPanel)this.FindVisualChildByType(sender as System.Windows.Media.Visual);
                if(carouselPanel != null) {
                    if (pendingItemSize != System.Windows.Size.Empty) {
                        carouselPanel.ViewSettings.ItemSize = pendingItemSize;
                        pendingItemSize = System.Windows.Size.Empty;
                    }
                    if(pendingItemPath != null) {
                        carouselPanel.ViewSettings.ItemPath = pendingItemPath;
                        pendingItemPath = null;
                    }
                    if(this.carouselPanel.ChildElements != null && buttons != null && buttons.Count > 0) {
                        carouselPanel.ChildElements.Clear();
                        ButtonCount = 0;
                        for (int i = 0; i < buttons.Count; i++) {
                            this.AddXamButton((Image)buttons[i]);
                        }
                        try {
                            // Here the centre index is 0-based and not wrapped, unlike
                            // UpdateSelectedButton. An out-of-range index or a path without '.' is
                            // ignored by the empty catch.
                            int idxOfSelectedButton = this.carouselPanel.FirstVisibleItemIndex + this.carouselPanel.ItemsPerPageResolved / 2;
                            string imgpath = (string)this.buttonImages[idxOfSelectedButton];
                            imgpath = imgpath.Insert(imgpath.LastIndexOf('.'), "_down");
                            if(!File.Exists(imgpath)) {
                                imgpath = imgpath.Replace("_down", ".down");
                            }
                            if(File.Exists(imgpath)) {
                                Infragistics.Windows.Controls.CarouselPanelItem cpi = carouselPanel.ChildElements[idxOfSelectedButton] as Infragistics.Windows.Controls.CarouselPanelItem;
                                ((System.Windows.Controls.Image)cpi.Content).Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgpath, UriKind.Absolute));
                            }
                        }
                        catch {
                        }
                    }
                    carouselPanel.Height = Panel.Bounds.Height + 60;
                    carouselPanel.Width = Panel.Bounds.Width + 60;
                    carouselPanel.Margin = new Thickness(-30, -30, -30, -30);
                    // Removing before adding leaves one handler even if Loaded fires more than
                    // once. Focus goes to the panel so keyboard input reaches it.
                    carouselPanel.CarouselMove -= new CarouselMoveHandler(CarouselMoveFnc);
                    carouselPanel.CarouselMove += new CarouselMoveHandler(CarouselMoveFnc);
                    this.carouselPanel.Focus();
                }
            }
            catch (Exception ex) {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Searches depth-first. It returns the first XamCarouselPanel child met; failing that, the
        /// parent itself when it is one (and has a child that is not a panel); otherwise the result
        /// of searching each child in turn. It returns null when none is found.
        /// </summary>
        private Infragistics.Windows.Controls.XamCarouselPanel FindVisualChildByType(System.Windows.Media.Visual parent) {
            Infragistics.Windows.Controls.XamCarouselPanel result = null;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++) {
                System.Windows.Media.Visual v = System.Windows.Media.VisualTreeHelper.GetChild(parent, i) as System.Windows.Media.Visual;
                if(v == null) {
                    continue;
                }
                if(v is Infragistics.Windows.Controls.XamCarouselPanel &&
                    parent is System.Windows.Controls.ItemsPresenter) {
                    result = (Infragistics.Windows.Controls.XamCarouselPanel)v;
                    break;
                }
                else if(v is Infragistics.Windows.Controls.XamCarouselPanel) {
                    result = (Infragistics.Windows.Controls.XamCarouselPanel)v;
                    break;
                }
                else if(parent is Infragistics.Windows.Controls.XamCarouselPanel) {
                    result = (Infragistics.Windows.Controls.XamCarouselPanel)parent;
                }
                else {
                    result = this.FindVisualChildByType(v);
                }
                if(result != null) {
                    break;
                }
            }
            return result;
        }
    }
}
