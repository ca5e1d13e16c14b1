/*
 * Paints a plugin form's controls onto the given canvas for one clip rectangle, in fixed layers:
 * background picture boxes, button backgrounds with slider parts, button images and icons, the
 * pressed-button overlay, foreground picture boxes, position indicators, gauges, labels, advanced
 * list indexer text and, last, button text. Later layers cover earlier ones. A control is painted
 * when its Draw flag is set or its bounds meet the clip rectangle, though some layers test only
 * the clip. The pass reads the shared buttonSelected, currButton and trackingmode state, updates
 * toggle-group latches and invalidates affected buttons, so a further paint follows.
 */
using System;
using System.Drawing;

namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        /// <summary>
        /// Runs only when the feature gate reports the given feature enabled. Any exception ends
        /// the rest of the pass and is passed to CFTools.writeError.
        /// </summary>
        private void PaintControls(System.Drawing.Rectangle clipRect, System.Drawing.Graphics canvas)
        {
            if (FeatureGate.Current.IsEnabled(256))
            {
                try
                {
                    // This form-level Graphics is used only to measure digit widths on the number
                    // pad buttons; all drawing goes to canvas.
                    Graphics formGraphics = CreateGraphics();

                    int e;
                    for (e = 0; e < pictureboxArray.Length; e++)
                    {
                        // The first layer: enabled background picture boxes, stretched to their
                        // bounds. Foreground picture boxes follow later, after all buttons.
                        if ((pictureboxArray[e].pbEnabled && pictureboxArray[e].IsBackground))

                            if ((pictureboxArray[e].Draw || Rectangle.Intersect(clipRect, pictureboxArray[e].Bounds) != Rectangle.Empty))
                            {
                                if (pictureboxArray[e].Image != null)
                                {
                                    canvas.DrawImage(pictureboxArray[e].Image, pictureboxArray[e].Bounds, 0, 0, pictureboxArray[e].Image.Width, pictureboxArray[e].Image.Height, GraphicsUnit.Pixel);
                                }
                            }
                    }

                    int f;
                    for (f = 0; f < buttonArray.Length; f++)
                    {
                        // Chooses the buttons whose background is repainted: slider buttons that
                        // are marked for drawing or meet the clip, and buttons that are latched
                        // (alwaysDraw) or use a secondary image. For a secondary-image button the
                        // background is skipped while a button is pressed, unless
                        // DynamicSecondaryImage is set and its bounds meet the clip. Plain buttons
                        // that are not latched get no background here.
                        if ((buttonArray[f].sliderControl && buttonArray[f].Draw && !buttonSelected) || ((buttonArray[f].alwaysDraw || (buttonArray[f].secondaryImageFlag && !buttonSelected)) && buttonArray[f].Draw) || ((buttonArray[f].alwaysDraw || (buttonArray[f].secondaryImageFlag && (!buttonSelected || DynamicSecondaryImage))) && Rectangle.Intersect(clipRect, buttonArray[f].Bounds) != Rectangle.Empty) || (buttonArray[f].sliderControl && Rectangle.Intersect(clipRect, buttonArray[f].Bounds) != Rectangle.Empty))
                        {
                            // A static, non-slider button takes its background from one of the
                            // page images rather than from its own image.
                            if (!buttonArray[f].sliderControl && !buttonArray[f].dynamicButton)
                            {
                                Image button_bg = null;
                                // A secondary-image button that is not latched gets the normal
                                // page background. Any other button reaching here, latched ones
                                // included, gets the pressed page background, which gives a
                                // latched toggle its pressed look. When neither image exists,
                                // button_bg stays null.
                                if (pagebackground != null && buttonArray[f].secondaryImageFlag && !buttonArray[f].alwaysDraw)
                                {
                                    button_bg = pagebackground;
                                }
                                else if (pagepressedbackground != null)
                                {
                                    button_bg = pagepressedbackground;
                                }

                                // The button's X and Y are passed both as the target position and
                                // as the source position, so the same spot of the page image is
                                // used.
                                CFTools.ImageDisplay(canvas, button_bg, buttonArray[f].Bounds.X, buttonArray[f].Bounds.Y, buttonArray[f].Bounds.Width, buttonArray[f].Bounds.Height, buttonArray[f].Bounds.X, buttonArray[f].Bounds.Y);
                            }
                            else if (!buttonArray[f].sliderControl && buttonArray[f].dynamicButton && buttonArray[f].buttonEnabled)
                            {
                                // A dynamic button that is enabled shows its downimage here,
                                // stretched over its bounds and loaded through its own
                                // pluginSkinReader.
                                Image Button_bg = CF_getIconImage(buttonArray[f].downimage, buttonArray[f].pluginSkinReader);
                                if (Button_bg != null)
                                {
                                    canvas.DrawImage(Button_bg, buttonArray[f].Bounds, 0, 0, Button_bg.Width, Button_bg.Height, GraphicsUnit.Pixel);
                                }
                            }

                            // Slider layers are stacked in order: the background, then the filled
                            // part, then the thumb, then the thumb's pressed image.
                            if (!buttonArray[f].dynamicButton && buttonArray[f].sliderControl)
                            {
                                // Draw Background
                                if (buttonArray[f].sliderbackground != null)
                                {
                                    // The slider background is resized to the bounds and then
                                    // drawn from the source origin. The resized copy is disposed
                                    // only when ImageResize returned a new image and not the
                                    // original.
                                    Image sliderBg = CFTools.ImageResize(buttonArray[f].sliderbackground, buttonArray[f].Bounds.Width, buttonArray[f].Bounds.Height);
                                    canvas.DrawImage(sliderBg, new System.Drawing.Rectangle(buttonArray[f].Bounds.X, buttonArray[f].Bounds.Y, buttonArray[f].Bounds.Width, buttonArray[f].Bounds.Height), new System.Drawing.Rectangle(0, 0, buttonArray[f].Bounds.Width, buttonArray[f].Bounds.Height), GraphicsUnit.Pixel);
                                    if (sliderBg != buttonArray[f].sliderbackground) sliderBg.Dispose();
                                }
                                // Draw Foreground
                                if (buttonArray[f].sliderforeground != null)
                                {
                                    // The filled part is drawn only for an enabled slider, and it
                                    // is cut from the foreground image at matching offsets rather
                                    // than stretched.
                                    if (buttonArray[f].buttonEnabled)
                                    {
                                        //Draw Fillers
                                        if (buttonArray[f].orientation == CFControls.CFOrientation.HORIZONTAL)
                                        {
                                            // LEFT fills from the slider's left edge to the centre
                                            // of the thumb. For example, Bounds X=100 W=300 and
                                            // sliderBounds X=200 W=40 give a width of 200-100+20 =
                                            // 120, so the fill covers x 100 to 220.
                                            if (buttonArray[f].sliderAlignment == CFControls.CFSliderAlignment.LEFT)
                                            {
                                                canvas.DrawImage(buttonArray[f].sliderforeground, new System.Drawing.Rectangle(buttonArray[f].Bounds.X, buttonArray[f].Bounds.Y, buttonArray[f].sliderBounds.X - buttonArray[f].Bounds.X + (buttonArray[f].sliderBounds.Width / 2), buttonArray[f].Bounds.Height), new System.Drawing.Rectangle(0, 0, buttonArray[f].sliderBounds.X - buttonArray[f].Bounds.X + (buttonArray[f].sliderBounds.Width / 2), buttonArray[f].Bounds.Height), GraphicsUnit.Pixel);
                                            }
                                            else
                                            {
                                                // RIGHT: filled from the thumb's centre to the right end (as BOTTOM below).
                                                canvas.DrawImage(buttonArray[f].sliderforeground, new System.Drawing.Rectangle(buttonArray[f].sliderBounds.X + (buttonArray[f].sliderBounds.Width / 2), buttonArray[f].Bounds.Y, (buttonArray[f].Bounds.X + buttonArray[f].Bounds.Width) - (buttonArray[f].sliderBounds.X + (buttonArray[f].sliderBounds.Width / 2)), buttonArray[f].Bounds.Height), new System.Drawing.Rectangle(buttonArray[f].sliderBounds.X + (buttonArray[f].sliderBounds.Width / 2) - buttonArray[f].Bounds.X, 0, (buttonArray[f].Bounds.X + buttonArray[f].Bounds.Width) - (buttonArray[f].sliderBounds.X + (buttonArray[f].sliderBounds.Width / 2)), buttonArray[f].Bounds.Height), GraphicsUnit.Pixel);
                                            }
                                        }
                                        else
                                        {
                                            if (buttonArray[f].sliderAlignment == CFControls.CFSliderAlignment.BOTTOM)
                                            {
                                                // BOTTOM fills from the thumb's vertical centre down
                                                // to the bottom edge. The source rectangle starts at
                                                // the same distance into the image, so the pixels
                                                // stay aligned with the bounds.
                                                canvas.DrawImage(buttonArray[f].sliderforeground, new System.Drawing.Rectangle(buttonArray[f].Bounds.X, buttonArray[f].sliderBounds.Y + (buttonArray[f].sliderBounds.Height / 2), buttonArray[f].Bounds.Width, (buttonArray[f].Bounds.Y + buttonArray[f].Bounds.Height) - (buttonArray[f].sliderBounds.Y + (buttonArray[f].sliderBounds.Height / 2))), new System.Drawing.Rectangle(0, buttonArray[f].sliderBounds.Y + (buttonArray[f].sliderBounds.Height / 2) - buttonArray[f].Bounds.Y, buttonArray[f].Bounds.Width, (buttonArray[f].Bounds.Y + buttonArray[f].Bounds.Height) - (buttonArray[f].sliderBounds.Y + (buttonArray[f].sliderBounds.Height / 2))), GraphicsUnit.Pixel);
                                            }
                                            else
                                            {
                                                // Any other vertical alignment fills from the top
                                                // edge down to the thumb's centre. For example,
                                                // Bounds Y=50 with sliderBounds Y=110 H=20 gives a
                                                // height of 110-50+10 = 70.
                                                canvas.DrawImage(buttonArray[f].sliderforeground, new System.Drawing.Rectangle(buttonArray[f].Bounds.X, buttonArray[f].Bounds.Y, buttonArray[f].Bounds.Width, buttonArray[f].sliderBounds.Y - buttonArray[f].Bounds.Y + (buttonArray[f].sliderBounds.Height / 2)), new System.Drawing.Rectangle(0, 0, buttonArray[f].Bounds.Width, buttonArray[f].sliderBounds.Y - buttonArray[f].Bounds.Y + (buttonArray[f].sliderBounds.Height / 2)), GraphicsUnit.Pixel);
                                            }
                                        }

                                    }
                                }
                                // A disabled slider shows only its background; the thumb is
                                // skipped.
                                if (buttonArray[f].buttonEnabled)
                                {
                                    // Draw Slider
                                    if (buttonArray[f].slideroff != null)
                                    {

                                        // The thumb is drawn unscaled at its own bounds, so
                                        // sliderBounds must already match the thumb image.
                                        canvas.DrawImageUnscaled(buttonArray[f].slideroff, buttonArray[f].sliderBounds.X, buttonArray[f].sliderBounds.Y);
                                    }

                                    // Draw Slider DOWN state
                                    if (buttonSelected)
                                    {
                                        // Buttons are matched by Name and not by reference, so two
                                        // buttons sharing a Name both show the pressed thumb.
                                        if (buttonArray[f].Name == currButton.Name)
                                        {
                                            if (buttonArray[f].sliderdown != null)
                                            {

                                                // The pressed thumb is placed at currButton's
                                                // sliderBounds.
                                                canvas.DrawImageUnscaled(buttonArray[f].sliderdown, currButton.sliderBounds.X, currButton.sliderBounds.Y);
                                            }
                                        }
                                    }
                                }
                            }

                        }

                        // The second half of the button pass draws the button image and its icon
                        // for any button that is marked for drawing or meets the clip, whether or
                        // not its background was repainted above.
                        if (buttonArray[f].Draw || Rectangle.Intersect(clipRect, buttonArray[f].Bounds) != Rectangle.Empty)
                        {
                            // A latched dynamic button is skipped here because its down image was
                            // already drawn above. The button being pressed is also skipped,
                            // because the pressed overlay after this loop paints it.
                            if (buttonArray[f].dynamicButton && !buttonArray[f].alwaysDraw)
                            {
                                if (!buttonSelected || (buttonSelected && currButton.Name != buttonArray[f].Name))
                                {
                                    if (buttonArray[f].buttonEnabled)
                                    {
                                        Image Button_bg = CF_getIconImage(buttonArray[f].offimage, buttonArray[f].pluginSkinReader);
                                        if (Button_bg != null)
                                        {

                                            canvas.DrawImage(Button_bg, buttonArray[f].Bounds, 0, 0, Button_bg.Width, Button_bg.Height, GraphicsUnit.Pixel);
                                        }
                                    }
                                    else
                                    {
                                        // A disabled dynamic button with no disabledimage keeps
                                        // whatever the layers below it already show.
                                        if (buttonArray[f].disabledimage != "")
                                        {
                                            Image Button_bg = CF_getIconImage(buttonArray[f].disabledimage, buttonArray[f].pluginSkinReader);
                                            if (Button_bg != null)
                                            {

                                                canvas.DrawImage(Button_bg, buttonArray[f].Bounds, 0, 0, Button_bg.Width, Button_bg.Height, GraphicsUnit.Pixel);
                                            }
                                        }
                                    }
                                }
                            }
                            // The icon is drawn for enabled buttons, and also for disabled dynamic
                            // buttons that have a disabled image.
                            if (buttonArray[f].buttonEnabled || (buttonArray[f].dynamicButton && buttonArray[f].disabledimage != ""))
                            {
                                Image icon = CF_getIconImage(buttonArray[f].iconId);
                                if (icon != null)
                                {
                                    // iconSizeRatio scales both sides first; for example, a 64x48
                                    // icon with a ratio of 0.5 becomes 32x24.
                                    if (buttonArray[f].iconSizeRatio != 1)
                                    {
                                        int width = (int)(icon.Width * buttonArray[f].iconSizeRatio);
                                        int height = (int)(icon.Height * buttonArray[f].iconSizeRatio);
                                        if (icon != null)
                                            icon = CFTools.ImageResize(icon, width, height);
                                    }

                                    // The ratio expression always works out to 0.9, so each pass
                                    // shrinks both sides by a tenth until the icon fits the width.
                                    // For example, widths of 120 then 108 then 97 (97.2 truncated)
                                    // fit a 100 pixel button after two passes.
                                    while (icon.Width > buttonArray[f].Bounds.Width)
                                    {

                                        double ratio = ((double)icon.Width * .9) / (double)icon.Width;
                                        icon = CFTools.ImageResize(icon, (int)(((double)icon.Width) * .9), (int)(((double)icon.Height) * ratio));
                                        }
                                    // Does the same for height after the width fits; each shrink
                                    // also reduces the width, so the width cannot grow back past
                                    // the bounds.
                                    while (icon.Height > buttonArray[f].Bounds.Height)
                                    {

                                        double ratio = ((double)icon.Height * .9) / (double)icon.Height;
                                        icon = CFTools.ImageResize(icon, (int)(((double)icon.Width) * ratio), (int)(((double)icon.Height) * .9));
                                        }


                                    // The icon starts vertically centred and at the left edge. The
                                    // switch below changes only X, and an alignment value not
                                    // listed keeps the left edge.
                                    Rectangle rectIcon = new Rectangle(buttonArray[f].Bounds.X, buttonArray[f].Bounds.Y + (buttonArray[f].Bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
                                    switch (buttonArray[f].iconAlignment)
                                    {
                                        case CFControls.CFIconAlign.LEFT:
                                            rectIcon = new Rectangle(buttonArray[f].Bounds.X, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                            break;
                                        case CFControls.CFIconAlign.CENTER:
                                            rectIcon = new Rectangle(buttonArray[f].Bounds.X + (buttonArray[f].Bounds.Width - rectIcon.Width) / 2, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                            break;
                                        case CFControls.CFIconAlign.RIGHT:
                                            rectIcon = new Rectangle(buttonArray[f].Bounds.X + buttonArray[f].Bounds.Width - rectIcon.Width, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                            break;
                                    }


                                    // The offsets are added after alignment. For example, a 40
                                    // pixel icon centred in bounds X=0 W=100 sits at x=30, and an
                                    // iconxoffset of 5 moves it to 35.
                                    rectIcon = new Rectangle(rectIcon.X + buttonArray[f].iconxoffset, rectIcon.Y + buttonArray[f].iconyoffset, rectIcon.Width, rectIcon.Height);

                                    canvas.DrawImage(icon, rectIcon, 0, 0, icon.Width, icon.Height, GraphicsUnit.Pixel);
                                }
                            }
                        }
                        // Every button's Draw flag is cleared at the end of its iteration, drawn
                        // or not, so a Draw request lasts only one paint. It is cleared here
                        // because both halves of the loop test it.
                        buttonArray[f].Draw = false;
                    }

                    // The pressed button is painted after all other buttons so that its pressed
                    // look covers its normal image. Slider buttons are left out, as their pressed
                    // state is their thumb image.
                    if ((buttonSelected && !currButton.sliderControl))
                    {
                        // Release toggled ones
                        if (currButton.buttonEnabled)
                        {
                            // Pressing a button in a toggle group unlatches every member of the
                            // group, the pressed button included, and invalidates each one so it
                            // repaints. Then only the pressed button is latched again. Afterwards
                            // exactly one button per group has alwaysDraw set.
                            if (currButton.togglegroup != null && currButton.togglegroup != "")
                            {
                                int iLoopx;
                                for (iLoopx = 0; iLoopx < buttonArray.Length; iLoopx++)
                                {
                                    if (buttonArray[iLoopx].togglegroup == currButton.togglegroup)
                                    {
                                        // The effect of these alwaysDraw changes reaches the
                                        // background and text layers on the next paint, which
                                        // Invalidate requests.
                                        buttonArray[iLoopx].alwaysDraw = false;
                                        Invalidate(buttonArray[iLoopx].Bounds);
                                    }
                                }
                                currButton.alwaysDraw = true;
                            }
                            // A static button shows the pressed page image over its bounds; a
                            // dynamic button shows its own downimage instead.
                            if (!currButton.dynamicButton)
                            {
                                CFTools.ImageDisplay(
                                canvas,
                                pagepressedbackground,
                                currButton.Bounds.X,
                                currButton.Bounds.Y,
                                currButton.Bounds.Width,
                                currButton.Bounds.Height,
                                currButton.Bounds.X,
                                currButton.Bounds.Y);
                            }
                            else
                            {
                                Image Button_bg_down = CF_getIconImage(currButton.downimage, currButton.pluginSkinReader);
                                if (Button_bg_down != null)
                                {
                                    canvas.DrawImage(Button_bg_down, currButton.Bounds, 0, 0, Button_bg_down.Width, Button_bg_down.Height, GraphicsUnit.Pixel);
                                }
                            }
                            // The pressed icon goes through the same shrink-to-fit loops and
                            // alignment as in the button pass, but it is not scaled by
                            // iconSizeRatio first.
                            Image active_icon = CF_getIconImage(currButton.iconId);
                            if (active_icon != null)
                            {

                                // resize icon if it is too big to fit inside button
                                while (active_icon.Width > currButton.Bounds.Width)
                                {

                                    // As in the button pass, the ratio is always 0.9, so each pass
                                    // shrinks both sides by a tenth.
                                    double ratio = ((double)active_icon.Width * .9) / (double)active_icon.Width;
                                    active_icon = CFTools.ImageResize(active_icon, (int)(((double)active_icon.Width) * .9), (int)(((double)active_icon.Height) * ratio));
                                    }
                                while (active_icon.Height > currButton.Bounds.Height)
                                {

                                    double ratio = ((double)active_icon.Height * .9) / (double)active_icon.Height;
                                    active_icon = CFTools.ImageResize(active_icon, (int)(((double)active_icon.Width) * ratio), (int)(((double)active_icon.Height) * .9));
                                    }

                                Size image_size = active_icon.Size;
                                // Vertical centring: for example, a 30 pixel icon in a 50 pixel
                                // high button at Y=10 is placed at y = 10 + (50-30)/2 = 20.
                                Rectangle rectIcon = new Rectangle(currButton.Bounds.X, currButton.Bounds.Y + (currButton.Bounds.Height - image_size.Height) / 2, image_size.Width, image_size.Height);
                                switch (currButton.iconAlignment)
                                {
                                    case CFControls.CFIconAlign.LEFT:
                                        rectIcon = new Rectangle(currButton.Bounds.X, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                        break;
                                    case CFControls.CFIconAlign.CENTER:
                                        rectIcon = new Rectangle(currButton.Bounds.X + (currButton.Bounds.Width - rectIcon.Width) / 2, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                        break;
                                    case CFControls.CFIconAlign.RIGHT:
                                        rectIcon = new Rectangle(currButton.Bounds.X + currButton.Bounds.Width - rectIcon.Width, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                        break;
                                }

                                rectIcon = new Rectangle(rectIcon.X + currButton.iconxoffset, rectIcon.Y + currButton.iconyoffset, rectIcon.Width, rectIcon.Height);


                                canvas.DrawImage(active_icon, rectIcon, 0, 0, active_icon.Width, active_icon.Height, GraphicsUnit.Pixel);
                            }

                        }

                    }

                    int g;
                    for (g = 0; g < pictureboxArray.Length; g++)
                    {
                        // Foreground picture boxes are painted over all the button layers.
                        if ((pictureboxArray[g].pbEnabled && !pictureboxArray[g].IsBackground))
                        {
                            if ((pictureboxArray[g].Draw || Rectangle.Intersect(clipRect, pictureboxArray[g].Bounds) != Rectangle.Empty))
                            {

                                // The ImageAttributes object is created and disposed for each
                                // picture box that is painted, even when neither a colour key nor
                                // an image is present.
                                System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
                                if (!pictureboxArray[g].ColorKey.IsEmpty)
                                {
                                    // Setting the same colour as both the low and the high key
                                    // makes pixels of exactly that colour transparent.
                                    ia.SetColorKey(pictureboxArray[g].ColorKey, pictureboxArray[g].ColorKey);
                                }
                                if (pictureboxArray[g].Image != null)
                                {
                                    canvas.DrawImage(pictureboxArray[g].Image, pictureboxArray[g].Bounds, 0, 0, pictureboxArray[g].Image.Width, pictureboxArray[g].Image.Height, GraphicsUnit.Pixel, ia);

                                }
                                ia.Dispose();
                            }
                        }
                    }

                    int h;
                    for (h = 0; h < positionindicatorArray.Length; h++)
                    {
                        // Position indicators are painted only when their bounds meet the clip;
                        // they have no Draw flag check.
                        if (Rectangle.Intersect(clipRect, positionindicatorArray[h].Bounds) != Rectangle.Empty)
                        {
                            // Both the off image and the down image must be present, otherwise the
                            // indicator draws nothing.
                            if (positionindicatorArray[h].offimage != null && positionindicatorArray[h].downimage != null)
                            {

                                int xPos = 0;
                                int yPos = 0;

                                if (positionindicatorArray[h].orientation == CFControls.CFOrientation.HORIZONTAL)
                                {
                                    // In a horizontal strip every mark is vertically centred, and
                                    // X depends on the alignment. An alignment value not listed
                                    // leaves xPos at 0.
                                    yPos = positionindicatorArray[h].Bounds.Y + (positionindicatorArray[h].Bounds.Height - (positionindicatorArray[h].indicatorImageBounds.Height)) / 2;
                                    if (positionindicatorArray[h].alignment == CFControls.CFPositionIndicatorAlign.LEFT)
                                    {
                                        xPos = positionindicatorArray[h].Bounds.X;
                                    }
                                    else if (positionindicatorArray[h].alignment == CFControls.CFPositionIndicatorAlign.CENTER)
                                    {
                                        // The strip length is positioncount times (mark width +
                                        // offset), which includes an offset after the last mark.
                                        // For example, 5 marks 10 wide with an offset of 4 give
                                        // 70, so centring in bounds X=0 W=100 starts at (100-70)/2
                                        // = 15.
                                        xPos = positionindicatorArray[h].Bounds.X + (positionindicatorArray[h].Bounds.Width - ((positionindicatorArray[h].positioncount * positionindicatorArray[h].indicatorImageBounds.Width) + (positionindicatorArray[h].positioncount * positionindicatorArray[h].offset))) / 2;
                                    }
                                    else if (positionindicatorArray[h].alignment == CFControls.CFPositionIndicatorAlign.RIGHT)
                                    {
                                        // The same strip length is taken from the right edge; in
                                        // the example that gives a start at 100-70 = 30.
                                        xPos = (positionindicatorArray[h].Bounds.X + positionindicatorArray[h].Bounds.Width) - ((positionindicatorArray[h].positioncount * positionindicatorArray[h].indicatorImageBounds.Width) + (positionindicatorArray[h].positioncount * positionindicatorArray[h].offset));
                                    }
                                }
                                if (positionindicatorArray[h].orientation == CFControls.CFOrientation.VERTICAL)
                                {
                                    // A vertical strip is horizontally centred and positioned by
                                    // TOP, CENTER or BOTTOM, using the same length rule with the
                                    // mark height.
                                    xPos = positionindicatorArray[h].Bounds.X + (positionindicatorArray[h].Bounds.Width - (positionindicatorArray[h].indicatorImageBounds.Width)) / 2;
                                    if (positionindicatorArray[h].alignment == CFControls.CFPositionIndicatorAlign.TOP)
                                    {
                                        yPos = positionindicatorArray[h].Bounds.Y;
                                    }
                                    else if (positionindicatorArray[h].alignment == CFControls.CFPositionIndicatorAlign.CENTER)
                                    {
                                        yPos = positionindicatorArray[h].Bounds.Y + (positionindicatorArray[h].Bounds.Height - ((positionindicatorArray[h].positioncount * positionindicatorArray[h].indicatorImageBounds.Height) + (positionindicatorArray[h].positioncount * positionindicatorArray[h].offset))) / 2;
                                    }
                                    else if (positionindicatorArray[h].alignment == CFControls.CFPositionIndicatorAlign.BOTTOM)
                                    {
                                        yPos = (positionindicatorArray[h].Bounds.Y + positionindicatorArray[h].Bounds.Height) - ((positionindicatorArray[h].positioncount * positionindicatorArray[h].indicatorImageBounds.Height) + (positionindicatorArray[h].positioncount * positionindicatorArray[h].offset));
                                    }
                                }
                                int i;
                                for (i = 0; i < positionindicatorArray[h].positioncount; i++)
                                {
                                    // currentposition is 1-based: the mark at loop index i lights
                                    // up when currentposition equals i+1. A value of 0, or one
                                    // beyond positioncount, leaves every mark off.
                                    if (positionindicatorArray[h].currentposition == (i + 1))
                                    {
                                        // The source rectangle is the top-left corner of the image
                                        // at indicatorImageBounds size, so an image larger than
                                        // that is cropped rather than scaled.
                                        canvas.DrawImage(positionindicatorArray[h].downimage, new System.Drawing.Rectangle(xPos, yPos, positionindicatorArray[h].indicatorImageBounds.Width, positionindicatorArray[h].indicatorImageBounds.Height), 0, 0, positionindicatorArray[h].indicatorImageBounds.Width, positionindicatorArray[h].indicatorImageBounds.Height, GraphicsUnit.Pixel);
                                    }
                                    else
                                    {
                                        canvas.DrawImage(positionindicatorArray[h].offimage, new System.Drawing.Rectangle(xPos, yPos, positionindicatorArray[h].indicatorImageBounds.Width, positionindicatorArray[h].indicatorImageBounds.Height), 0, 0, positionindicatorArray[h].indicatorImageBounds.Width, positionindicatorArray[h].indicatorImageBounds.Height, GraphicsUnit.Pixel);
                                    }
                                    // Each mark moves the next one on by the mark size plus
                                    // offset; for example, with a width of 10 and an offset of 4
                                    // the marks start at 15, 29, 43, and so on.
                                    if (positionindicatorArray[h].orientation == CFControls.CFOrientation.HORIZONTAL)
                                    {
                                        xPos += positionindicatorArray[h].indicatorImageBounds.Width + positionindicatorArray[h].offset;
                                    }
                                    else if (positionindicatorArray[h].orientation == CFControls.CFOrientation.VERTICAL)
                                    {
                                        yPos += positionindicatorArray[h].indicatorImageBounds.Height + positionindicatorArray[h].offset;
                                    }
                                }
                            }
                        }
                    }

                    for (int m = 0; m < gaugeArray.Length; m++)
                    {
                        // Gauges draw themselves, and only when their bounds meet the clip
                        // rectangle.
                        if (Rectangle.Intersect(clipRect, gaugeArray[m].Bounds) != Rectangle.Empty)
                            gaugeArray[m].Draw(canvas);
                    }

                    int j;
                    for (j = 0; j < labelArray.Length; j++)
                    {
                        // Labels come after gauges and indicators, so label text and icons sit
                        // over them.
                        if (labelArray[j].labelEnabled)
                        {
                            if ((labelArray[j].Draw || Rectangle.Intersect(clipRect, labelArray[j].Bounds) != Rectangle.Empty))
                            {
                                // A label icon is drawn at its natural size; unlike button icons,
                                // it is neither scaled nor shrunk to fit.
                                Image icon = CF_getIconImage(labelArray[j].iconId);
                                if (icon != null)
                                {

                                    Rectangle rectIcon = new Rectangle(labelArray[j].Bounds.X, labelArray[j].Bounds.Y + (labelArray[j].Bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
                                    switch (labelArray[j].iconAlignment)
                                    {
                                        case CFControls.CFIconAlign.LEFT:
                                            rectIcon = new Rectangle(labelArray[j].Bounds.X, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                            break;
                                        case CFControls.CFIconAlign.CENTER:
                                            rectIcon = new Rectangle(labelArray[j].Bounds.X + (labelArray[j].Bounds.Width - rectIcon.Width) / 2, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                            break;
                                        case CFControls.CFIconAlign.RIGHT:
                                            rectIcon = new Rectangle(labelArray[j].Bounds.X + labelArray[j].Bounds.Width - rectIcon.Width, rectIcon.Y, rectIcon.Width, rectIcon.Height);
                                            break;
                                    }

                                    rectIcon = new Rectangle(rectIcon.X + labelArray[j].iconxoffset, rectIcon.Y + labelArray[j].iconyoffset, rectIcon.Width, rectIcon.Height);


                                    canvas.DrawImage(icon, rectIcon, 0, 0, icon.Width, icon.Height, GraphicsUnit.Pixel);
                                }

                                // The text rendering hint is set on the shared canvas, so it stays
                                // in effect for everything drawn after it.
                                canvas.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                                Rectangle TextRectangle = labelArray[j].Bounds;

                                StringFormat SF = new StringFormat();
                                // NoClip lets glyphs extend past the rectangle; the text is always
                                // centred vertically.
                                SF.FormatFlags = StringFormatFlags.NoClip;
                                SF.LineAlignment = StringAlignment.Center;
                                // An alignment value not listed keeps the StringFormat default,
                                // which is Near.
                                if (labelArray[j].Alignment == CFControls.CFLabelAlign.RIGHT)
                                {
                                    SF.Alignment = StringAlignment.Far;
                                }
                                else if (labelArray[j].Alignment == CFControls.CFLabelAlign.CENTER)
                                {
                                    SF.Alignment = StringAlignment.Center;
                                }
                                else if (labelArray[j].Alignment == CFControls.CFLabelAlign.LEFT)
                                {
                                    SF.Alignment = StringAlignment.Near;
                                }

                                // Without word wrap the text stays on one line, and the branches
                                // below shorten it through CFTools.checkTextLength.
                                if (!labelArray[j].wordWrap)
                                {
                                    SF.FormatFlags = SF.FormatFlags | StringFormatFlags.NoWrap;
                                }



                                System.Drawing.Brush drawBrush = new System.Drawing.SolidBrush(labelArray[j].ForeColor);

                                // This branch applies only to the label named NUMBER on the number
                                // pad form, found by comparing the form's full type name in lower
                                // case.
                                if((this.GetType().ToString().ToLower() == "valleza.numberpad") &&
                                    (labelArray[j].Name.ToUpper() == "NUMBER")){

                                    bool hasLetters = false;

                                    // Any letter switches the text from StartEllipses to
                                    // EndEllipses.
                                    for (int i = 0; i < labelArray[j].Text.Length; i++)
                                    {
                                        if (char.IsLetter(labelArray[j].Text[i]))
                                        {
                                            hasLetters = true;
                                            break;
                                        }
                                    }

                                    if (!hasLetters)
                                    {

                                        canvas.DrawString(CFTools.checkTextLength(labelArray[j].Text, canvas, labelArray[j].Font, labelArray[j].Bounds.Width, CFTools.TextFormatFlag.StartEllipses), labelArray[j].Font, drawBrush, TextRectangle, SF);
                                    }
                                    else
                                    {
                                        canvas.DrawString(CFTools.checkTextLength(labelArray[j].Text, canvas, labelArray[j].Font, labelArray[j].Bounds.Width, CFTools.TextFormatFlag.EndEllipses), labelArray[j].Font, drawBrush, TextRectangle, SF);
                                    }
                                }
                                else if ((this.GetType().ToString().ToLower() == "valleza.osk") &&
                                    (labelArray[j].Name.ToUpper() == "RESULT"))
                                {
                                    // On the on-screen keyboard form, the RESULT label is always
                                    // shortened with StartEllipses.
                                    canvas.DrawString(CFTools.checkTextLength(labelArray[j].Text, canvas, labelArray[j].Font, labelArray[j].Bounds.Width, CFTools.TextFormatFlag.StartEllipses), labelArray[j].Font, drawBrush, TextRectangle, SF);
                                }
                                else if (labelArray[j].autosize)
                                {
                                    // Autosize starts from the label's font and steps the size
                                    // down one point at a time while the measured width reaches
                                    // the bounds width less 1.
                                    Font autoFont = labelArray[j].Font;
                                    int x = (CFTools.MeasureString(canvas, labelArray[j].Text, labelArray[j].Bounds, autoFont)).Width;
                                    while (x >= (labelArray[j].Bounds.Width - 1))
                                    {
                                        // The loop stops before going to autosizemin or below. For
                                        // example, a size of 20 with autosizemin 14 tries 19 down
                                        // to 15, and then stops because 15-1 = 14 would not be
                                        // above the minimum, so text that is still too wide is
                                        // drawn at 15.
                                        if ((autoFont.Size - 1.0f) <= labelArray[j].autosizemin)
                                        {
                                            break;
                                        }
                                        // Each smaller font comes from CF_getFont with the same
                                        // name and style.
                                        autoFont = CF_getFont(autoFont.Name, autoFont.Size - 1.0f, autoFont.Style);
                                        x = (CFTools.MeasureString(canvas, labelArray[j].Text, labelArray[j].Bounds, autoFont)).Width;
                                    }
                                    // The autosized text is passed unshortened, so text still too
                                    // wide at the minimum size is drawn past the bounds under
                                    // NoClip.
                                    canvas.DrawString(labelArray[j].Text, autoFont, drawBrush, TextRectangle, SF);

                                }
                                else if (!labelArray[j].wordWrap && labelArray[j].trimming)
                                {
                                    // Trimming applies only when wrapping is off; with wrapping
                                    // on, the full text is drawn and wraps instead.
                                    canvas.DrawString(CFTools.checkTextLength(labelArray[j].Text, canvas, labelArray[j].Font, labelArray[j].Bounds.Width, CFTools.TextFormatFlag.EndEllipses), labelArray[j].Font, drawBrush, TextRectangle, SF);
                                }
                                else if (!labelArray[j].wordWrap)
                                {
                                    canvas.DrawString(CFTools.checkTextLength(labelArray[j].Text, canvas, labelArray[j].Font, labelArray[j].Bounds.Width, CFTools.TextFormatFlag.NoEllipses), labelArray[j].Font, drawBrush, TextRectangle, SF);
                                }
                                else
                                {
                                    canvas.DrawString(labelArray[j].Text, labelArray[j].Font, drawBrush, TextRectangle, SF);
                                }
                                // The label's Draw flag is cleared only when it was painted,
                                // unlike buttons, which clear it on every pass.
                                labelArray[j].Draw = false;
                                drawBrush.Dispose();
                                SF.Dispose();
                            }
                        }
                    }

                    int k;
                    for (k = 0; k < advancedlistindexerArray.Length; k++) {
                        // Indexers are painted only when they have text and their bounds meet the
                        // clip rectangle.
                        if ((advancedlistindexerArray[k].Text != null && advancedlistindexerArray[k].Text != "") && Rectangle.Intersect(clipRect, advancedlistindexerArray[k].Bounds) != Rectangle.Empty)
                        {
                            canvas.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                            Color textColor = advancedlistindexerArray[k].ForeColor;
                            // The text rectangle keeps the indexer's size but is shifted by
                            // xoffset and yoffset.
                            Rectangle TextRectangle = new Rectangle(advancedlistindexerArray[k].Bounds.X + advancedlistindexerArray[k].xoffset, advancedlistindexerArray[k].Bounds.Y + advancedlistindexerArray[k].yoffset, advancedlistindexerArray[k].Bounds.Width, advancedlistindexerArray[k].Bounds.Height);

                            StringFormat SF = new StringFormat();
                            SF.LineAlignment = StringAlignment.Center;
                            if (advancedlistindexerArray[k].Alignment == CFControls.CFLabelAlign.RIGHT)
                            {
                                SF.Alignment = StringAlignment.Far;
                            }
                            else if (advancedlistindexerArray[k].Alignment == CFControls.CFLabelAlign.CENTER)
                            {
                                SF.Alignment = StringAlignment.Center;
                            }
                            else if (advancedlistindexerArray[k].Alignment == CFControls.CFLabelAlign.LEFT)
                            {
                                SF.Alignment = StringAlignment.Near;
                            }


                            if (!advancedlistindexerArray[k].wordWrap)
                            {
                                SF.FormatFlags = SF.FormatFlags | StringFormatFlags.NoWrap;
                            }

                            // In autosize mode each character gets its own equal cell and is
                            // centred in it.
                            if (advancedlistindexerArray[k].autosize)
                            {
                                SF.Alignment = StringAlignment.Center;
                                if (advancedlistindexerArray[k].orientation == CFControls.CFOrientation.HORIZONTAL)
                                {
                                    // The cell size is the length of the strip divided by the
                                    // character count, then rounded. For example, a width of 260
                                    // with 26 characters gives 10 pixel cells, so character i
                                    // starts at X + 10*i.
                                    TextRectangle.Width = (int)Math.Round(((double)TextRectangle.Width) / ((double)advancedlistindexerArray[k].Text.Length));
                                }
                                else
                                {
                                    TextRectangle.Height = (int)Math.Round(((double)TextRectangle.Height) / ((double)advancedlistindexerArray[k].Text.Length));
                                }

                                Font AutoSizeFont = advancedlistindexerArray[k].Font;
                                int iLoop;
                              
                                for (iLoop = 0; iLoop < advancedlistindexerArray[k].Text.Length; iLoop++){
                                    // In tracking mode the character at currentposition, which is
                                    // 0-based here, is drawn at 1.25 times the font size in
                                    // SecondColor. A negative currentposition highlights nothing.
                                    if (trackingmode && (advancedlistindexerArray[k].currentposition >= 0) && (advancedlistindexerArray[k].currentposition == iLoop)){
                                        AutoSizeFont = CF_getFont(advancedlistindexerArray[k].Font.Name, advancedlistindexerArray[k].Font.Size * 1.25f, advancedlistindexerArray[k].Font.Style);
                                        if (advancedlistindexerArray[k].enabled){
                                            textColor = advancedlistindexerArray[k].SecondColor;
                                        }else{
                                            // A disabled indexer uses DisabledColor for every
                                            // character, highlighted or not, and only the size
                                            // still marks the current one.
                                            textColor = advancedlistindexerArray[k].DisabledColor;
                                        }

                                    }else{
                                        AutoSizeFont = advancedlistindexerArray[k].Font;
                                        if (advancedlistindexerArray[k].enabled){
                                            textColor = advancedlistindexerArray[k].ForeColor;
                                        }else{
                                            textColor = advancedlistindexerArray[k].DisabledColor;
                                        }
                                    }
                                    // A character whose chosen colour is Color.Empty is skipped,
                                    // so leaving a colour unset hides those characters.
                                    if (textColor != Color.Empty)
                                    {
                                        System.Drawing.Brush drawBrush = new System.Drawing.SolidBrush(textColor);
                                        try
                                        {
                                            if (advancedlistindexerArray[k].orientation == CFControls.CFOrientation.HORIZONTAL)
                                            {
                                                canvas.DrawString(advancedlistindexerArray[k].Text.Substring(iLoop, 1), AutoSizeFont, drawBrush, new Rectangle(TextRectangle.X + TextRectangle.Width * iLoop, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            }
                                            else
                                            {
                                                canvas.DrawString(advancedlistindexerArray[k].Text.Substring(iLoop, 1), AutoSizeFont, drawBrush, new Rectangle(TextRectangle.X, TextRectangle.Y + TextRectangle.Height * iLoop, TextRectangle.Width, TextRectangle.Height), SF);
                                            }
                                        }
                                        finally
                                        {
                                            if (drawBrush != null) drawBrush.Dispose();
                                        }
                                    }
                                }

                            }
                            else if (textColor != Color.Empty)
                            {
                                // Outside autosize, the whole text is drawn once in ForeColor, and
                                // the enabled flag and DisabledColor are not used.
                                using (SolidBrush drawBrush = new SolidBrush(textColor))
                                    canvas.DrawString(advancedlistindexerArray[k].Text, advancedlistindexerArray[k].Font, drawBrush, TextRectangle, SF);
                            }
                            SF.Dispose();
                        }
                    }
                    int l;
                    for (l = 0; l < buttonArray.Length; l++) {
                        // Button text is the last layer, so it sits above backgrounds, icons, the
                        // pressed overlay and labels. Sliders and buttons without text are left
                        // out.
                        if ((!buttonArray[l].sliderControl && buttonArray[l].Text != null && buttonArray[l].Text != ""))
                        {
                            // A dynamic button's text is drawn only while the button is enabled;
                            // static buttons always qualify.
                            if ((!buttonArray[l].dynamicButton || buttonArray[l].buttonEnabled) && (((!buttonArray[l].dynamicButton || (buttonArray[l].dynamicButton && buttonArray[l].buttonEnabled)) && buttonArray[l].Draw) || Rectangle.Intersect(clipRect, buttonArray[l].Bounds) != Rectangle.Empty))
                            {
                                canvas.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                                Color textColor = buttonArray[l].ForeColor;
                                // The pressed button and any latched toggle show their text in
                                // SecondColor.
                                if ((currButton != null && buttonArray[l].Name == currButton.Name && buttonSelected) || buttonArray[l].alwaysDraw)
                                {
                                    textColor = buttonArray[l].SecondColor;
                                }

                                // The text is offset by xoffset and yoffset inside the button, and
                                // the rectangle keeps the button's full size.
                                Rectangle TextRectangle = new Rectangle(buttonArray[l].Bounds.X + buttonArray[l].xoffset, buttonArray[l].Bounds.Y + buttonArray[l].yoffset, buttonArray[l].Bounds.Width, buttonArray[l].Bounds.Height);

                                StringFormat SF = new StringFormat();
                                SF.FormatFlags = StringFormatFlags.NoClip;
                                SF.LineAlignment = StringAlignment.Center;
                                if (buttonArray[l].Alignment == CFControls.CFLabelAlign.RIGHT)
                                {
                                    SF.Alignment = StringAlignment.Far;
                                }
                                else if (buttonArray[l].Alignment == CFControls.CFLabelAlign.CENTER)
                                {
                                    SF.Alignment = StringAlignment.Center;
                                }
                                else if (buttonArray[l].Alignment == CFControls.CFLabelAlign.LEFT)
                                {
                                    SF.Alignment = StringAlignment.Near;
                                }


                                if (!buttonArray[l].wordWrap)
                                {
                                    SF.FormatFlags = SF.FormatFlags | StringFormatFlags.NoWrap;
                                }

                                System.Drawing.Brush drawBrush = new System.Drawing.SolidBrush(textColor);

                                // This branch is chosen by comparing GetShortTypeName to
                                // NUMBERPAD; the label branch above uses the full type name
                                // instead.
                                if (this.GetShortTypeName() == "NUMBERPAD")
                                {
                                    // The small font is half the button font's size, in the same
                                    // family and style.
                                    Font TinyFont = CF_getFont(buttonArray[l].Font.FontFamily.Name, (float)(buttonArray[l].Font.Size * .5), buttonArray[l].Font.Style);

                                    switch (buttonArray[l].Name)
                                    {
                                        // Each digit button draws its digit in the full font and
                                        // its Text in the small font, starting where the measured
                                        // digit ends. The width is measured on the form graphics
                                        // rather than on canvas.
                                        case "TWO":
                                            canvas.DrawString("2", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "2", buttonArray[l].Font).Width, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        case "THREE":
                                            canvas.DrawString("3", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "3", buttonArray[l].Font).Width, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        case "FOUR":
                                            canvas.DrawString("4", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "4", buttonArray[l].Font).Width, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        case "FIVE":
                                            canvas.DrawString("5", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "5", buttonArray[l].Font).Width, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        case "SIX":
                                            canvas.DrawString("6", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "6", buttonArray[l].Font).Width, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        case "SEVEN":
                                            canvas.DrawString("7", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            // The small text for SEVEN starts 5 pixels further
                                            // left than for the other digits, and NINE below does
                                            // the same.
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "7", buttonArray[l].Font).Width - 5, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        case "EIGHT":
                                            canvas.DrawString("8", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "8", buttonArray[l].Font).Width, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        case "NINE":
                                            canvas.DrawString("9", buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            canvas.DrawString(buttonArray[l].Text, TinyFont, drawBrush, new Rectangle(TextRectangle.X + (int)CFTools.MeasureString(formGraphics, "9", buttonArray[l].Font).Width - 5, TextRectangle.Y, TextRectangle.Width, TextRectangle.Height), SF);
                                            break;

                                        // Other button names on the number pad, and any name not
                                        // listed, draw their Text in the normal font.
                                        default:
                                            canvas.DrawString(buttonArray[l].Text, buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                            break;
                                    }
                                }
                                else
                                {
                                    if (!buttonArray[l].wordWrap)
                                    {

                                        // Unwrapped button text is shortened against the text
                                        // rectangle's width, using the NoEllipses setting.
                                        canvas.DrawString(CFTools.checkTextLength(buttonArray[l].Text, canvas, buttonArray[l].Font, TextRectangle.Width, CFTools.TextFormatFlag.NoEllipses), buttonArray[l].Font, drawBrush, TextRectangle, SF);
                                    }
                                    else
                                    {
                                        canvas.DrawString(buttonArray[l].Text, buttonArray[l].Font, drawBrush, TextRectangle, SF);

                                    }

                                }
                                drawBrush.Dispose();
                                SF.Dispose();
                            }
                        }
                    }
                    // The measuring graphics is disposed only when the pass completes; the catch
                    // below does not dispose it.
                    formGraphics.Dispose();
                }
                catch (Exception ex)
                {
                    // Only the message and stack trace are written; the controls after the failing
                    // one are not painted in this pass.
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
    }
}
