/*
 * Paints grid column headers, row headers, dialog buttons, scrollbar parts, check boxes and arrows
 * in several visual styles. A caller builds a DrawLayout and calls Paint. Paint first offers the
 * work to the grid's Stylist; otherwise it picks a painter from the GridStyle and the ColumnState.
 * Each painter takes the same path: it builds a ColorOptions and calls Calculate for a ColorData
 * palette, builds a LayoutOptions and calls DrawLayout for a LayoutData of rectangles, fills the
 * background, then draws image and text through PaintImage and PaintText and adds a border. The
 * remaining static helpers supply dither brushes, rounded paths, arrows, themed elements and
 * classic bevels to those painters.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using System.Windows.Forms;

using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Themes;
using R = JalveVex.Windows.Drawing;

namespace JalveVex.Windows.Forms.Grids {
    public partial class DrawManager {
        /// <summary>
        /// Palette produced by ColorOptions.Calculate. Every color field has already been passed
        /// through Graphics.GetNearestColor when Calculate returns it, so painters can use the
        /// values directly with the same Graphics.
        /// </summary>
        internal class ColorData {
            /// <summary>
            /// buttonFace is the background, the shadows and highlights are derived from it, and
            /// lowButtonFace and lowHighlight are those two colors scaled by 0.9 or 1.2.
            /// windowFrame is the fore color and windowText is either it or buttonShadow.
            /// </summary>
            internal Color buttonFace;
            internal Color buttonShadow;
            internal Color buttonShadowDark;
            internal Color constrastButtonShadow;
            internal Color windowText;
            internal Color highlight;
            internal Color lowHighlight;
            internal Color lowButtonFace;
            internal Color windowFrame;

            /// <summary>
            /// Back reference to the inputs. Painters read options.highContrast, options.foreColor
            /// and options.backColor through it; options.foreColor is the raw input, not the
            /// snapped windowFrame.
            /// </summary>
            internal ColorOptions options;

            internal ColorData(ColorOptions options) {
                this.options = options;
            }
        }

        /// <summary>
        /// Inputs for one palette calculation. CommonRender creates it with enabled set to true,
        /// and the render helpers then set disabledTextDim. A new instance is built for every paint
        /// call, so nothing is cached between paints.
        /// </summary>
        internal class ColorOptions {
            // fields
            internal Color backColor;
            /// <summary>
            /// enabled and disabledTextDim both have to be set for Calculate to dim windowText to
            /// buttonShadow. highContrast is copied once from SystemInformation in the constructor.
            /// </summary>
            internal Color foreColor;
            internal bool enabled;
            internal bool disabledTextDim;
            internal bool highContrast;

            /// <summary>
            /// Graphics used only at the end of Calculate to snap every derived color to one the
            /// device can show. It must be non-null before Calculate runs.
            /// </summary>
            internal Graphics graphics;

            // ctor
            internal ColorOptions(Graphics graphics, Color foreColor, Color backColor, bool enabled) {
                this.graphics = graphics;
                this.backColor = backColor;
                this.foreColor = foreColor;
                // Reading the system setting here means that a single Calculate sees one
                // consistent high contrast value, even if the setting changes while painting.
                this.highContrast = SystemInformation.HighContrast;
                this.enabled = enabled;
            }

            /// <summary>
            /// Scales one channel by percentage, truncates toward zero and clamps the top at 255.
            /// For example, 0.9 * 101 = 90.9 gives 90, and 1.2 * 240 = 288 is clamped to 255. Only
            /// 0.9 and 1.2 are passed in this file, so results stay non-negative for byte inputs.
            /// </summary>
            internal int Adjust255(float percentage, int value) {
                int num1 = (int)(percentage * value);
                return ((num1 > 0xff) ? 0xff : num1);
            }

            /// <summary>
            /// Derives the palette in a fixed order. First come the face, shadows and highlight;
            /// then the two "low" variants that depend on them; then high contrast adjustments and
            /// the text colors; and only at the end the device snapping. Snapping comes last so
            /// that every derivation works on exact input values.
            /// </summary>
            internal ColorData Calculate() {
                ColorData c = new ColorData(this);

                c.buttonFace = this.backColor;
                // Color equality also compares the known color identity. A back color built with
                // Color.FromArgb that happens to match Control's ARGB therefore takes the
                // ControlPaint branch instead of the system colors.
                if (this.backColor == SystemColors.Control) {
                    c.buttonShadow = SystemColors.ControlDark;
                    c.buttonShadowDark = SystemColors.ControlDarkDark;
                    c.highlight = SystemColors.ControlLightLight;
                } else {
                    if (this.highContrast == false) {
                        c.buttonShadow = ControlPaint.Dark(this.backColor);
                        c.buttonShadowDark = ControlPaint.DarkDark(this.backColor);
                        c.highlight = ControlPaint.LightLight(this.backColor);
                    } else {
                        c.buttonShadow = ControlPaint.Dark(this.backColor);
                        c.buttonShadowDark = ControlPaint.LightLight(this.backColor);
                        c.highlight = ControlPaint.LightLight(this.backColor);
                    }
                }

                // A light face (brightness above 0.5) is darkened to 90 percent and a dark face is
                // brightened to 120 percent, so lowButtonFace always differs from the face in the
                // visible direction. For example, a face of RGB(64,64,64) has brightness 0.25 and
                // gives (76,76,76).
                float num1 = 0.9f;
                if (c.buttonFace.GetBrightness() <= 0.5) {
                    num1 = 1.2f;
                }

                c.lowButtonFace = Color.FromArgb(
                    Adjust255(num1, c.buttonFace.R),
                    Adjust255(num1, c.buttonFace.G),
                    Adjust255(num1, c.buttonFace.B));
                
                // The same rule is applied to the highlight, producing lowHighlight. For example,
                // a white highlight (brightness 1.0) gives 0.9 * 255 = 229.5, truncated to 229 on
                // each channel.
                num1 = 0.9f;
                if (c.highlight.GetBrightness() <= 0.5) {
                    num1 = 1.2f;
                }
                
                c.lowHighlight = Color.FromArgb(
                    Adjust255(num1, c.highlight.R),
                    Adjust255(num1, c.highlight.G),
                    Adjust255(num1, c.highlight.B));
                
                // Runs after lowHighlight is computed so it can reuse it. In high contrast with a
                // custom back color, highlight is softened to lowHighlight. With
                // SystemColors.Control the system highlight is kept.
                if (this.highContrast == true) {
                    if (this.backColor != SystemColors.Control) {
                        c.highlight = c.lowHighlight;
                    }
                }
                // windowFrame carries the fore color. windowText also falls back to it whenever
                // text dimming does not apply.
                c.windowFrame = this.foreColor;
                // On dark faces the contrasting shadow is lowHighlight, which is lighter than the
                // face. On light faces it is buttonShadow, so the line stays visible in both
                // cases.
                c.constrastButtonShadow = c.buttonFace.GetBrightness() <= 0.5 ? c.lowHighlight : c.buttonShadow;
                // Dimming needs both enabled == false and disabledTextDim == true. Because
                // CommonRender passes enabled as true, painters in this file get windowText equal
                // to windowFrame.
                c.windowText = !this.enabled && this.disabledTextDim ? c.buttonShadow : c.windowFrame;

                // Snaps each color to the nearest one the device behind graphics can display. On
                // true-color surfaces this normally leaves values unchanged; on palette devices it
                // keeps fills and lines consistent.
                c.buttonFace = graphics.GetNearestColor(c.buttonFace);
                c.buttonShadow = graphics.GetNearestColor(c.buttonShadow);
                c.buttonShadowDark = graphics.GetNearestColor(c.buttonShadowDark);
                c.constrastButtonShadow = graphics.GetNearestColor(c.constrastButtonShadow);
                c.windowText = graphics.GetNearestColor(c.windowText);
                c.highlight = graphics.GetNearestColor(c.highlight);
                c.lowHighlight = graphics.GetNearestColor(c.lowHighlight);
                c.lowButtonFace = graphics.GetNearestColor(c.lowButtonFace);
                c.windowFrame = graphics.GetNearestColor(c.windowFrame);

                return c;
            }
        }

        /// <summary>
        /// Rectangles produced by LayoutOptions.DrawLayout, nested from outside in. face is client
        /// inset by borderSize. field is face minus paddingSize and any checkmark strip. text and
        /// imageBounds are placed inside field, and focus is derived from them.
        /// </summary>
        internal class LayoutData {
            // fields
            internal Rectangle client;
            internal Rectangle face;
            internal Rectangle checkArea;
            internal Rectangle checkBounds;
            internal Rectangle text;
            internal Rectangle field;
            internal Rectangle focus;
            
            /// <summary>
            /// imageBounds is clipped to field, but imageStart is the unclipped top-left where the
            /// image is actually drawn. An image that overflows field can therefore start outside
            /// imageBounds.
            /// </summary>
            internal Rectangle imageBounds;
            internal Point imageStart;

            /// <summary>
            /// Back reference so PaintImage and DrawText can read image, text, font, alignments and
            /// flags from the same options that produced the rectangles.
            /// </summary>
            internal LayoutOptions options;

            public LayoutData(LayoutOptions options) {
                this.options = options;
            }
        }

        /// <summary>
        /// Layout inputs. CommonLayout fills the defaults from a DrawLayout, and PaintFlatLayout,
        /// PaintPopupLayout and PaintLayout then adjust border, padding, offsets and graphics
        /// before DrawLayout is called.
        /// </summary>
        internal class LayoutOptions {
            // helper fields
            private static ContentAlignment anyRight = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
            /// <summary>
            /// Each ContentAlignment value is a distinct bit, so these masks combine the three
            /// values of one column or row. A test such as (align &amp; anyRight) != 0 accepts any
            /// right-side alignment.
            /// </summary>
            private static ContentAlignment anyTop = ContentAlignment.TopRight | ContentAlignment.TopCenter | ContentAlignment.TopLeft;
            private static ContentAlignment anyLeft = ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft;
            private static ContentAlignment anyBottom = ContentAlignment.BottomRight | ContentAlignment.BottomCenter | ContentAlignment.BottomLeft;
            private static ContentAlignment anyCenter = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
            private static ContentAlignment anyMiddle = ContentAlignment.MiddleRight | ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft;

            // fields
            internal Rectangle client;
            // All code which manipulates Appearances, be sure to ccheck controlpaint.cs in the .NET Framework
            // as our drawing stuff emulates these changes
            internal int borderSize;
            /// <summary>
            /// paddingSize is removed from face on every side before the checkmark strip is taken.
            /// PaintFlatLayout and PaintPopupLayout pair it with borderSize so that the total inset
            /// stays constant (3 and 2 pixels respectively).
            /// </summary>
            internal int paddingSize;
            /// <summary>
            /// When true, focus is field inset by one. When false it hugs the text, and the image
            /// if there is one.
            /// </summary>
            internal bool maxFocus;
            /// <summary>
            /// When set, an even focus width or height is reduced by one and shifted by one, so the
            /// dotted focus pattern lands on the same phase on opposite edges.
            /// </summary>
            internal bool focusOddEvenFixup;
            internal Font font;
            /// <summary>
            /// If graphics is null, CalcTextRectangle skips measuring and alignment, and text keeps
            /// the field inset by one. Every layout helper in this file sets it.
            /// </summary>
            internal Graphics graphics;

            /// <summary>
            /// text may be null. DrawText then returns without drawing, and CalcImageRectangle
            /// treats it as no text.
            /// </summary>
            internal string text;
            internal Image image;
            /// <summary>
            /// checkSize plus checkPaddingSize decides whether a checkmark strip is reserved.
            /// CommonLayout sets both to zero, so by default the whole face minus padding becomes
            /// field.
            /// </summary>
            internal int checkSize;
            internal int checkPaddingSize;

            /// <summary>
            /// All three alignments are translated for right-to-left through RtlTranslateContent
            /// where they are used for placement. CalcTextRectangle's image-side test reads
            /// imageAlign and textAlign untranslated.
            /// </summary>
            internal ContentAlignment checkAlign ;
            internal ContentAlignment imageAlign ;
            internal ContentAlignment textAlign ;

            /// <summary>
            /// hintTextUp raises text by one pixel. textOffset shifts it by (1,1) for a pressed
            /// look. shadowedText makes DrawText paint the text twice, offset by one pixel.
            /// </summary>
            internal bool hintTextUp;
            internal bool textOffset;
            internal bool shadowedText;
            /// <summary>
            /// Template StringFormat. DrawText clones it before changing alignment and flags, so it
            /// must be non-null whenever text is non-null.
            /// </summary>
            internal StringFormat sf;
            /// <summary>
            /// Mirrors left and right alignments and adds the right-to-left flag to the cloned
            /// StringFormat in DrawText.
            /// </summary>
            internal bool layoutRTL;

            // ctor
            public LayoutOptions() {
            }

        /// <summary>
        /// The order of the steps matters. face comes first. The checkmark is placed next because
        /// it shrinks field. The image is placed inside that field. The text rectangle comes last
        /// because it subtracts imageBounds.Width from field.
        /// </summary>
        internal LayoutData DrawLayout() {
            LayoutData layout = new LayoutData(this);
            layout.client = this.client;
            // A negative inflate shrinks every side. For example, client (0,0,100,20) with
            // borderSize 2 gives face (2,2,96,16).
            layout.face = Rectangle.Inflate(layout.client, -borderSize, -borderSize);

            CalcCheckmarkRectangle(layout);
            CalcImageRectangle(layout);
            CalcTextRectangle(layout);

            // With maxFocus, focus is field inset by one. Otherwise the text rectangle is grown
            // one pixel up and left, two wider and three taller; for example text (10,10,50,14)
            // gives (9,9,52,17). It is then unioned with imageBounds when an image exists.
            if (maxFocus) {
                layout.focus = Rectangle.Inflate(layout.field, -1, -1);
            } else {
                Rectangle TextFocus = new Rectangle(layout.text.X - 1, layout.text.Y - 1, layout.text.Width + 2, layout.text.Height + 3);
                if (this.image != null)
                    layout.focus = Rectangle.Union(TextFocus, layout.imageBounds);
                else
                    layout.focus = TextFocus;
            }
            // For example, a focus height of 18 becomes Y+1 and 17, and a width of 51 is left as
            // is.
            if (focusOddEvenFixup) {
                if (layout.focus.Height % 2 == 0) {
                    layout.focus.Y++;
                    layout.focus.Height--;
                }
                if (layout.focus.Width % 2 == 0) {
                    layout.focus.X++;
                    layout.focus.Width--;
                }
            }

                return layout;
            }

            /// <summary>
            /// Swaps Left and Right for each row when layoutRTL is set, so TopLeft becomes TopRight
            /// and the reverse. Center values and any combined flag value are not in the table and
            /// come back unchanged.
            /// </summary>
            private ContentAlignment RtlTranslateContent(ContentAlignment align) {
                if (this.layoutRTL) {
                    ContentAlignment[][] alignments = new ContentAlignment[][] {
						     new ContentAlignment[]{ContentAlignment.TopRight,     ContentAlignment.TopLeft},
						     new ContentAlignment[]{ContentAlignment.MiddleRight,  ContentAlignment.MiddleLeft},
						     new ContentAlignment[]{ContentAlignment.BottomRight,  ContentAlignment.BottomLeft}
					     };

                    for (int i = 0; i < 3; ++i) {
                        if (alignments[i][0] == align) return alignments[i][1];
                        if (alignments[i][1] == align) return alignments[i][0];
                    }
                }
                return align;
            }

            /// <summary>
            /// Reserves a strip of face for a checkmark and sets field to what remains. When
            /// checkSize + checkPaddingSize is zero, which is the CommonLayout default, field is
            /// simply face.
            /// </summary>
            private void CalcCheckmarkRectangle(LayoutData layout) {
                int totalSize = this.checkSize + this.checkPaddingSize;
                if (totalSize > 0) {
                    // checkBounds starts as a totalSize square at the origin. Only right, center
                    // and vertical alignments move it from there.
                    layout.checkBounds = new Rectangle(0, 0, totalSize, totalSize);

                    ContentAlignment align = RtlTranslateContent(checkAlign);

                    // subtract self-paddingSize from face
                    Rectangle face = Rectangle.Inflate(layout.face,
                        -(this.paddingSize),
                        -(this.paddingSize));
                    // This becomes the field
                    layout.field = face;

                    if (totalSize > 0) {
                        // Right places the box flush with the right of the padded face; for
                        // example, face X 2, width 100 and totalSize 16 give X = 86. Center splits
                        // the spare width: (100 - 16) / 2 = 42, so X = 44.
                        if ((align & anyRight) != 0) {
                            layout.checkBounds.X = face.X + face.Width - layout.checkBounds.Width; // shift bounds to center in x
                        } else if ((align & anyCenter) != 0) {
                            layout.checkBounds.X = face.X + (face.Width - layout.checkBounds.Width) / 2; // shift bounds to center in x
                        }

                        if ((align & anyBottom) != 0) {
                            layout.checkBounds.Y = face.Y + face.Height - layout.checkBounds.Height;
                        } else if ((align & anyTop) != 0) {
                            // Top alignment sits two pixels below the face top, not flush with it.
                            // Bottom is flush with the bottom, and middle is centered.
                            layout.checkBounds.Y = face.Y + 2;
                        } else {
                            layout.checkBounds.Y = face.Y + (face.Height - layout.checkBounds.Height) / 2; // center in y
                        }

                        // Left and right alignments take a column totalSize + 1 wide and shrink
                        // field horizontally. Top and bottom center take a row totalSize tall.
                        // MiddleCenter leaves field untouched, so text can overlap the check.
                        switch (align) {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.BottomLeft:
                                layout.checkArea.X = face.X;
                                layout.checkArea.Width = totalSize + 1;
                                layout.checkArea.Y = face.Y;
                                layout.checkArea.Height = face.Height;
                                layout.field.X += totalSize + 1;
                                layout.field.Width -= (totalSize + 1);
                                break;
                            case ContentAlignment.TopRight:
                            case ContentAlignment.MiddleRight:
                            case ContentAlignment.BottomRight:
                                // The right strip starts totalSize from the right edge, yet it is
                                // totalSize + 1 wide, so it reaches one pixel past face. field
                                // keeps its X and only narrows.
                                layout.checkArea.X = face.X + face.Width - totalSize;
                                layout.checkArea.Width = totalSize + 1;
                                layout.checkArea.Y = face.Y;
                                layout.checkArea.Height = face.Height;
                                layout.field.Width -= (totalSize + 1);  // client
                                break;
                            case ContentAlignment.BottomCenter:
                                layout.checkArea.X = face.X;
                                layout.checkArea.Width = face.Width;
                                layout.checkArea.Y = face.Y + face.Height - totalSize;
                                layout.checkArea.Height = totalSize;
                                layout.field.Height -= totalSize;   // client
                                break;
                            case ContentAlignment.TopCenter:
                                layout.checkArea.X = face.X;
                                layout.checkArea.Width = face.Width;
                                layout.checkArea.Y = face.Y;
                                layout.checkArea.Height = totalSize;
                                layout.field.Y += totalSize;    // client
                                layout.field.Height -= totalSize;   // client
                                break;
                            case ContentAlignment.MiddleCenter:
                                layout.checkArea = layout.checkBounds;
                                break;
                        }

                        // Padding is removed after positioning, so the drawn box keeps its
                        // top-left and loses checkPaddingSize on the right and bottom.
                        layout.checkBounds.Width -= this.checkPaddingSize;
                        layout.checkBounds.Height -= this.checkPaddingSize;
                    }
                } else {
                    layout.field = layout.face;
                }
            }

            /// <summary>
            /// Places the image inside field. With no image, bounds are empty and the start is the
            /// origin, so PaintImage and CalcTextRectangle see zero width.
            /// </summary>
            private void CalcImageRectangle(LayoutData layout) {
                if (this.image == null) {
                    layout.imageStart = new Point(0, 0);
                    layout.imageBounds = Rectangle.Empty;
                    return;
                }

                ContentAlignment align = RtlTranslateContent(imageAlign);

                // An empty string counts as no text. Then the image gets the full field with no
                // one-pixel margin and no +1 size adjustment.
                bool hasText = (text != null && text.Length > 0);
                layout.imageBounds = hasText ? Rectangle.Inflate(layout.field, -1, -1) : layout.field;
                Size size = image.Size;

                // If the image is larger than the bounds in either dimension, it is scaled
                // proportionally by ScaleSize. Otherwise it keeps its own size, plus one pixel
                // each way when there is text. For example, 32x32 into 20x30 gives ratios 0.625
                // and 0.9375, and the smaller one yields 20x20.
                Size scaled = (size.Width > layout.imageBounds.Width || size.Height > layout.imageBounds.Height) ? // check for long dimension
                    ScaleSize(size, layout.imageBounds) :       // scale down to fit *proportionally*
                    hasText ? new Size(size.Width + 1, size.Height + 1) : size;  // adding 1 to width and height makes white border go away?  why?.
 
                // The horizontal and then vertical alignment each narrow the bounds to the scaled
                // size along their axis, but only when there is spare room. A dimension that
                // already fills the space keeps the full bounds extent.
                layout.imageBounds = HAlignWithin(scaled, layout.imageBounds, align);
                layout.imageBounds = VAlignWithin(scaled, layout.imageBounds, align);
                // The drawing origin is captured before clipping, so an image larger than field
                // keeps its aligned start.
                layout.imageStart = layout.imageBounds.Location;

                // Clips imageBounds to field. DrawImageCore then uses the clipped width and height
                // as the draw size when the image is not disabled.
                layout.imageBounds = Rectangle.Intersect(layout.imageBounds, layout.field);
            }

            /// <summary>
            /// Computes the text rectangle. It starts from field, leaves room beside an image on
            /// the same side, measures the text, aligns it, applies the up and pressed offsets, and
            /// finally clamps it vertically to field.
            /// </summary>
            private void CalcTextRectangle(LayoutData layout) {
                Size TextSize;
                Rectangle r = layout.field;



                // if there is an image, we leave room for it.
                if (this.image != null) {
                    // Room is reserved only when the image and the text are aligned to the same
                    // side, using imageBounds.Width plus a two-pixel gap; a 16-pixel image removes
                    // 18. Centered combinations reserve nothing and may overlap.
                    switch (this.imageAlign) {
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.BottomLeft:
                            if ((this.textAlign & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0) {
                                // With layoutRTL the left-side case only narrows r and does not
                                // move X.
                                if (!this.layoutRTL) {
                                    r.X += layout.imageBounds.Width + 2;
                                }
                                r.Width -= (layout.imageBounds.Width + 2);
                            }
                            break;
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.TopRight:
                        case ContentAlignment.BottomRight:
                            if ((this.textAlign & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) {
                                r.Width -= (layout.imageBounds.Width + 2);
                            }
                            break;
                    }
                }

                // Measuring only when more than one pixel is left avoids a zero or negative layout
                // width. r is first inset by one on every side.
                if (r.Width > 1) {
                    r.Inflate(-1,-1);
                    if (this.graphics != null) {
                        // A fresh default StringFormat is used for measuring rather than
                        // options.sf. Wrapping and trimming in the template therefore do not
                        // affect the measured size.
                        StringFormat sf = new StringFormat();
                        try {
                            // Size.Ceiling rounds each dimension up; for example, 37.2 by 13.1
                            // becomes 38 by 14, so the aligned rectangle never cuts off a fraction
                            // of a glyph.
                            TextSize = Size.Ceiling(graphics.MeasureString(text, font, new SizeF(r.Width, r.Height), sf));
                        } finally {
                            if (sf != null) sf.Dispose();
                        }
                        // Unlike the image-side test above, alignment here uses the right-to-left
                        // translated value, so right-to-left text mirrors its position.
                        ContentAlignment align = RtlTranslateContent(this.textAlign);
                        r = HAlignWithin(TextSize, r, align);
                        r = VAlignWithin(TextSize, r, align);
                    }
                }


                // hintTextUp moves the text one pixel up before the clamp below, so it cannot rise
                // above field.
                if(this.hintTextUp){
                    r.Y--;
                }

                //normal text calculations
                if(this.textOffset){
                    // The pressed look shifts the text one pixel right and down. Callers pass !up,
                    // so a non-up state gets the offset.
                    r.Offset(1, 1);
                }

                // truncate and adjust vertical to never exceed space available.
                int bottom = Math.Min(r.Bottom, layout.field.Bottom);
                // The bottom has already been limited to field.Bottom; now the top is raised to at
                // least field.Y and the height recomputed. For example, field 2..18 with r.Y 1 and
                // r.Bottom 20 gives Y 2 and height 16.
                r.Y = Math.Max(r.Y, layout.field.Y);
                r.Height = bottom - r.Y;
                layout.text = r;
            }

            /// <summary>
            /// When there is spare height, moves Y by all of it for bottom alignment or half of it
            /// for middle, and sets the height to the content. For example, height 20, content 14
            /// and middle give +3 and height 14. Otherwise the rectangle is returned unchanged.
            /// </summary>
            private static Rectangle VAlignWithin(Size alignThis, Rectangle withinThis, ContentAlignment align) {
                if (withinThis.Height > alignThis.Height) {
                    int totalSpace = withinThis.Height - alignThis.Height;
                    if ((align & anyBottom) != 0) {
                        withinThis.Y += totalSpace;
                    } else if ((align & anyMiddle) != 0) {
                        withinThis.Y += totalSpace / 2;
                    }
                    // Top alignment falls through both tests and keeps Y. Only the height shrinks.
                    withinThis.Height = alignThis.Height;
                }
                return withinThis;
            }

            /// <summary>
            /// Adjusts the alignThis size by keeping the X and Y ratio proportions and 
            /// constrains either dimenision to corresponding withinthis dimension
            /// </summary>
            /// <param name="alignThis"></param>
            /// <param name="withinThis"></param>
            /// <returns></returns>
            private static Size ScaleSize(Size alignThis, Rectangle withinThis) {
                // Proportional fit: both ratios are computed and the smaller one is applied to
                // both dimensions, then truncated to int. alignThis must have a nonzero width and
                // height, since decimal.Divide throws DivideByZeroException on zero.
                decimal ratioX = decimal.Divide(withinThis.Width, alignThis.Width);
                decimal ratioY = decimal.Divide(withinThis.Height, alignThis.Height);

                // Truncation can lose a pixel; for example, 33 * 0.6060... = 19.99... gives 19.
                alignThis.Width = (int)(ratioX < ratioY ? alignThis.Width * ratioX
                    : alignThis.Width * ratioY);
                alignThis.Height = (int)(ratioX < ratioY ? alignThis.Height * ratioX
                    : alignThis.Height * ratioY);

                return alignThis;
            }

            /// <summary>
            /// Horizontal counterpart of VAlignWithin. For example, width 100, content 38 and right
            /// alignment give X + 62 and width 38. Center uses integer halving, so an odd spare of
            /// 61 moves 30.
            /// </summary>
            private static Rectangle HAlignWithin(Size alignThis, Rectangle withinThis, ContentAlignment align) {
                if (withinThis.Width > alignThis.Width) {
                    int totalSpace = withinThis.Width - alignThis.Width;
                    if ((align & anyRight) != 0) {
                        withinThis.X += totalSpace;
                    } else if ((align & anyCenter) != 0) {
                        withinThis.X += totalSpace / 2;
                    }
                    withinThis.Width = alignThis.Width;
                }
                return withinThis;
            }
        }


        /// <summary>
        /// The sort and scrollbar arrows use a fixed 9 by 5 triangle. Left and right arrows swap
        /// the two values to get 5 by 9.
        /// </summary>
        private static int horz_arrow_width = 9;
        private static int horz_arrow_height = 5;

        /// <summary>
        /// One pixel narrower than the system menu check width.
        /// </summary>
        public static int CheckBoxWidth() {
            return SystemInformation.MenuCheckSize.Width - 1;
        }

        /// <summary>
        /// Same as the public DrawButton except that the content is painted as a column header
        /// (PaintAs.AsColumn), which selects column parts from a Stylist and column borders from
        /// the painters.
        /// </summary>
        public static void DrawButtonAsColHeader(Graphics g, FlyGrid flyGrid, string buttonText, 
            Image image, 
            ContentAlignment textAlign, 
            ContentAlignment imgAlign, 
            Font font, 
            Color bkColor, 
            Color foreColor, 
            ButtonStyle barStyle, 
            ColumnState state, 
            StringFormat sf, 
            Rectangle r, 
            bool print, object context) {
            // context is passed through unchanged to the Stylist's draw info.
            DrawButton(g, flyGrid, buttonText, image, textAlign, imgAlign, font, bkColor, foreColor, barStyle, state, sf, r, print, PaintAs.AsColumn, context);
        }

        public static void DrawButton(Graphics g, FlyGrid flyGrid, string buttonText, 
            Image image, 
            ContentAlignment textAlign, 
            ContentAlignment imgAlign, 
            Font font, 
            Color bkColor, 
            Color foreColor, 
            ButtonStyle barStyle, 
            ColumnState state, 
            StringFormat sf, 
            Rectangle r, 
            bool print, object context) {
            DrawButton(g, flyGrid, buttonText, image, textAlign, imgAlign, font, bkColor, foreColor, barStyle, state, sf, r, print, PaintAs.AsButton, context);
        }

        /// <summary>
        /// Builds a DrawLayout from the grid's handle, Style and RightToLeft, paints it through
        /// Paint, and then draws a separate button border when no Stylist is set. barStyle only
        /// affects that final border, not the GridStyle painting.
        /// </summary>
        private static void DrawButton(Graphics g, FlyGrid flyGrid, string buttonText, 
            Image image, 
            ContentAlignment textAlign, 
            ContentAlignment imgAlign, 
            Font font, 
            Color bkColor, 
            Color foreColor, 
            ButtonStyle barStyle, 
            ColumnState state, 
            StringFormat sf, 
            Rectangle r, 
            bool print, PaintAs paintAs, object context) {

            DrawLayout layout = new DrawLayout(
                flyGrid.Handle,
                buttonText, image, textAlign, imgAlign, font, bkColor, foreColor, flyGrid.Style, state, sf, flyGrid.RightToLeft, r);
            // preview set from print makes Paint skip the style switch and use the plain flat-up
            // painter.
            layout.preview = print;

            DrawManager.Paint(flyGrid, g, layout, r, paintAs, context);

            if (flyGrid.Stylist == null && barStyle != ButtonStyle.None) {
                // The mapping uses exact equality: Disabled gives Inactive, Down gives Pushed, and
                // any other value, including combined flags, gives Normal.
                ButtonState bs = (state == ColumnState.Disabled) ? ButtonState.Inactive : (state == ColumnState.Down) ? ButtonState.Pushed : ButtonState.Normal;
                DrawButtonBorder(g,
                    r.X, r.Y, r.Width, r.Height,bs, barStyle, foreColor, bkColor, false);
            }
        }

        /// <summary>
        /// Asks the Stylist to draw the header or button background and returns false when the
        /// Stylist declines, so Paint falls back to its own painters. After the Stylist draws, the
        /// image and text are still painted here with the popup palette and layout.
        /// </summary>
        internal static bool PaintInStylist(FlyGrid grid, Graphics g, DrawLayout l, Rectangle rect, PaintAs paintAs, object context) {
            // Column and row states match MouseDown and MouseOver by equality, so a combined value
            // such as MouseOver with Disabled maps to no state. The button branch below tests bits
            // instead.
            if (paintAs == PaintAs.AsColumn) {
                Windows.Drawing.ColumnHeaderState s = Windows.Drawing.ColumnHeaderState.None;
                switch (l.state) {
                    case ColumnState.MouseDown:
                        s = Windows.Drawing.ColumnHeaderState.Pressed;
                        break;
                    case ColumnState.MouseOver:
                        s = Windows.Drawing.ColumnHeaderState.Hovered;
                        break;
                    default:
                        s = Windows.Drawing.ColumnHeaderState.None;
                        break;
            }

            // The right-to-left flag and the part code tell the Stylist how to mirror and what to
            // draw. The state enum is passed as its int value.
            var stylistInfo = new Windows.Drawing.StylistDrawInfo(
                grid,
                g,
                rect,
                l.rightToLeft == RightToLeft.Yes,
                Windows.Drawing.Parts.ColumnHeader,
                        (int)s);
            stylistInfo.Context = context;
            // SupportsDrawing is checked for each part before Draw is called. A false result
            // leaves the Graphics untouched, so Paint can paint the fallback cleanly.
            if (grid.Stylist.SupportsDrawing(stylistInfo) == false )
                            return false;

            grid.Stylist.Draw(stylistInfo);
            } else if (paintAs == PaintAs.AsButton) {

                Windows.Drawing.DialogButtonState s = Windows.Drawing.DialogButtonState.None;

                // Pressed and Disabled are ORed in, so a pressed and disabled button carries both
                // flags to the Stylist.
                if ((l.state & ColumnState.Down) != 0) {
                    s |= Windows.Drawing.DialogButtonState.Pressed;
                }
                if ((l.state & ColumnState.Disabled) != 0) {
                    s |= Windows.Drawing.DialogButtonState.Disabled;
                }
                var stylistInfo = new Windows.Drawing.StylistDrawInfo(
                grid,
                g,
                rect,
                l.rightToLeft == RightToLeft.Yes,
                Windows.Drawing.Parts.DialogButton,
                (int)s);
                stylistInfo.Context = context;

                if (grid.Stylist.SupportsDrawing(stylistInfo) == false)
                    return false;
                grid.Stylist.Draw(stylistInfo);
            } else if (paintAs == PaintAs.AsRow) {


                Windows.Drawing.RowHeaderState rs = Windows.Drawing.RowHeaderState.None;
                switch (l.state) {
                    case ColumnState.MouseDown:
                        rs = Windows.Drawing.RowHeaderState.Pressed;
                        break;
                    case ColumnState.MouseOver:
                        rs = Windows.Drawing.RowHeaderState.Hovered;
                        break;
                    default:
                        rs = Windows.Drawing.RowHeaderState.None;
                        break;
                }

                var stylistInfo = new Windows.Drawing.StylistDrawInfo(
                    grid,
                    g,
                    rect,
                    l.rightToLeft == RightToLeft.Yes,
                    Windows.Drawing.Parts.RowHeader,
                    (int)rs);
                stylistInfo.Context = context;
                if (grid.Stylist.SupportsDrawing(stylistInfo) == false )
                    return false;
            grid.Stylist.Draw(stylistInfo);
            }

            // paintedBorder is 1 when hot and 0 otherwise. PaintPopupLayout gives padding 2 -
            // paintedBorder, so the total inset stays 2 and only the split between border and
            // padding changes.
            bool hotTrack = (l.state & ColumnState.MouseOver) != 0;
            bool disabled = (l.state & ColumnState.Disabled) != 0;
            ColorData colors = PaintPopupRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintPopupLayout(g, l.rectangle, l, l.state == ColumnState.Up, hotTrack ? 1 : 0).DrawLayout();

            // The image and text are drawn after the Stylist's background, so they appear on top
            // of it.
            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
            return true;
        }

        /// <summary>
        /// Dispatches one header or button paint. A Stylist gets the first chance. Print preview
        /// uses PaintFlatUp. Otherwise the GridStyle picks a family of painters and the state picks
        /// the pressed, hot or normal variant. A style value without a case paints nothing.
        /// </summary>
        internal static void Paint(FlyGrid grid, Graphics g, DrawLayout l, Rectangle rect, PaintAs paintAs, object context) {
            if (grid.Stylist != null) {
                if (PaintInStylist(grid, g, l, rect, paintAs, context))
                    return;
            }

            if (l.preview == false) {
                switch (l.flatStyle) {
                    // With XP theming, the work goes to PaintXP. Without themes, a pressed header
                    // uses the flat hover painter with no border and everything else uses the
                    // Office look.
                    case GridStyle.XP:
                        if (UxTheme.AppThemed)
                            PaintXP(g, l, rect, paintAs);
                        else if (l.state == ColumnState.MouseDown)
                            PaintFlatOver(g, l, rect, true);
                        else
                            PaintOfficeUp(g, l, rect, paintAs);
                        break;
                    // The Vista painter handles every state itself.
                    case GridStyle.Vista:
                        PaintVista(g, l, rect, paintAs);
                        break;
                    // Only MouseDown changes the painter here. MouseOver and the remaining states
                    // both go to PaintOfficeUp, which reads the hot flag from the state on its
                    // own.
                    case GridStyle.OfficeXP:
                        if (l.state == ColumnState.MouseDown)
                            PaintFlatOver(g, l, rect, true);
                        else if (l.state == ColumnState.MouseOver)
                            PaintOfficeUp(g, l, rect, paintAs);
                        else
                            PaintOfficeUp(g, l, rect, paintAs);
                        break;
                    // NoBorders uses the same three flat painters as Flat but passes true, so no
                    // border lines are drawn.
                    case GridStyle.NoBorders:
                        if (l.state == ColumnState.MouseDown)
                            PaintFlatDown(g, l, rect, true);
                        else if (l.state == ColumnState.MouseOver)
                            PaintFlatOver(g, l, rect, true);
                        else
                            PaintFlatUp(g, l, rect, paintAs, true);
                        break;
                    case GridStyle.Flat:
                        if (l.state == ColumnState.MouseDown)
                            PaintFlatDown(g, l, rect, false);
                        else if (l.state == ColumnState.MouseOver)
                            PaintFlatOver(g, l, rect, false);
                        else
                            PaintFlatUp(g, l, rect, paintAs, false);
                        break;
                    // Lite maps to the popup painters, whose borders are one-pixel 3D lines.
                    case GridStyle.Lite:
                        if (l.state == ColumnState.MouseDown)
                            PaintPopupDown(g, l, rect);
                        else if (l.state == ColumnState.MouseOver)
                            PaintPopupOver(g, l, rect);
                        else
                            PaintPopupUp(g, l, rect);
                        break;
                    // Standard uses the classic raised and sunken 3D painters. Hover paints the
                    // same as up.
                    case GridStyle.Standard:
                        if (l.state == ColumnState.MouseDown)
                            PaintDown(g, l, rect);
                        else if (l.state == ColumnState.MouseOver)
                            PaintOver(g, l, rect);
                        else
                            PaintUp(g, l, rect);
                        break;
                }
            } else {
                // Preview output ignores style and state and always uses the flat up painter with
                // borders.
                PaintFlatUp(g, l, rect, paintAs, false);
            }
        }

        /// <summary>
        /// Builds a 2x2 checkerboard: color1 at (0,0) and (1,1), color2 at (0,1) and (1,0). Tiled
        /// by the texture brush, this alternates the two colors on every pixel. The bitmap is
        /// disposed here; the caller owns the returned brush and must dispose it.
        /// </summary>
        internal static Brush CreateDitherBrush(Color color1, Color color2) {
            Bitmap bitmap = new Bitmap(2, 2);
            Brush brush = null;
            try {
                bitmap.SetPixel(0, 0, color1);
                bitmap.SetPixel(0, 1, color2);
                bitmap.SetPixel(1, 1, color1);
                bitmap.SetPixel(1, 0, color2);
                brush = new TextureBrush(bitmap);
            } finally {
                if (bitmap != null) {
                    bitmap.Dispose();
                }
            }
            return brush;
        }

        /// <summary>
        /// Pressed flat look. In normal contrast the text offset applies unless the state is Up. In
        /// high contrast the offset applies for any state except None, and Down switches to the
        /// check layout (border 2, padding 1).
        /// </summary>
        internal static void PaintFlatDown(Graphics g, DrawLayout l, Rectangle rect, bool noBorders) {
            ColorData colors = PaintFlatRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintFlatLayout(g, l.rectangle, l,
                (SystemInformation.HighContrast == false) ? l.state == ColumnState.Up : l.state != ColumnState.None,
                SystemInformation.HighContrast ? l.state == ColumnState.Down : false
                ).DrawLayout();

            Brush brush = null;
            // None and Up get a solid fill; Down and MouseDown get a dither of the low highlight
            // or shadow with the face. In high contrast the shadow replaces lowHighlight. Other
            // states leave the brush null, and PaintColumnBackground then paints nothing.
            switch (l.state) {
                case ColumnState.None:
                case ColumnState.Up:
                    brush = new SolidBrush(colors.options.highContrast == false ? colors.lowHighlight : colors.buttonShadow);
                    break;
                case ColumnState.Down:
                case ColumnState.MouseDown:
                    brush = CreateDitherBrush(colors.options.highContrast == false ? colors.lowHighlight : colors.buttonShadow, colors.buttonFace);
                    break;
            }
            try {
                PaintColumnBackground(g, rect, brush);
            } finally {
                if (brush != null) {
                    brush.Dispose();
                }
            }

            // Disabled is a bit test, so it applies together with any other state.
            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
            // Moving X left by one while widening by one keeps Right fixed and extends the bottom
            // line one pixel to the left, joining the previous column's border.
            if (!noBorders) {
                rect.X--;
                rect.Width++;
                DrawColumnFlatBorder(g, rect, colors.buttonShadowDark);
            }
        }

        /// <summary>
        /// Hover flat look. High contrast skips the dither and delegates to PaintFlatUp as a row,
        /// so its border (if any) is a full rectangle.
        /// </summary>
        internal static void PaintFlatOver(Graphics g, DrawLayout l, Rectangle rect, bool noBorders) {
            if (SystemInformation.HighContrast) {
                PaintFlatUp(g, l, rect, PaintAs.AsRow, noBorders);
                return;
            }

            ColorData colors = PaintFlatRender(g, l.foreColor, l.backColor).Calculate();
            // The hover layout never uses the check variant, so border 1 and padding 2 apply.
            LayoutData layout = PaintFlatLayout(g, l.rectangle, l, l.state == ColumnState.Up, false).DrawLayout();

            // The dither alternates the face with lowButtonFace, which is 10 percent darker on
            // light faces or 20 percent brighter on dark faces.
            using (Brush brush = CreateDitherBrush(colors.buttonFace, colors.lowButtonFace)) {
                PaintColumnBackground(g, rect, brush);
            }

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
            if (!noBorders) {
                // Up draws a full one-pixel frame in the fore color. Other states draw the sunken
                // lite 3D border (highlight and shadow swapped).
                if (l.state == ColumnState.Up) {
                    DrawFlatBorder(g, rect, colors.windowFrame);
                } else {
                    Draw3DLiteBorder(g, rect, colors, false);
                }
            }
        }

        /// <summary>
        /// Draws two one-pixel lines, the first at alpha 0xcc and the second at 0x7f of backColor.
        /// For vertical bars they run down the left edge, or the right edge in right-to-left,
        /// stepping one pixel inward. For horizontal bars they run along the top edge.
        /// </summary>
        internal static void PaintVistaBarBorder(Graphics g, Rectangle rect, Color backColor, bool vertical, bool rtl) {
            Color[] penColors = new Color[] {
                Color.FromArgb(0xcc, backColor),
                Color.FromArgb(0x7f, backColor)
            };

            for (int i = 0; i < penColors.Length; ++i) {
                using (Pen pen = new Pen(penColors[i])) {
                    // rect.Right is one past the last pixel, so the right-to-left lines sit at
                    // Right and Right - 1.
                    if (vertical) {
                        if (rtl) {
                            g.DrawLine(pen, new Point(rect.Right - i, rect.Top), new Point(rect.Right - i, rect.Bottom));
                        } else {
                            g.DrawLine(pen, new Point(rect.Left + i, rect.Top), new Point(rect.Left + i, rect.Bottom));
                        }
                    } else {
                        g.DrawLine(pen, new Point(rect.Left, rect.Top + i), new Point(rect.Right, rect.Top + i));
                    }
                }
            }
        }

        /// <summary>
        /// Translucent fill at alpha 102 followed by the same two edge lines, so the track shows
        /// whatever was painted beneath it.
        /// </summary>
        internal static void PaintVistaScrollBarTrack(Graphics g, Rectangle rect, Color backColor, bool vertical, bool rtl) {
            using (Brush brush = new SolidBrush(Color.FromArgb(102, backColor))) {
                g.FillRectangle(brush, rect);
            }
            PaintVistaBarBorder(g, rect, backColor, vertical, rtl);
        }

        /// <summary>
        /// Radius 0 gives square corners, and PaintAs.AsColumn makes the gloss band a third of the
        /// height.
        /// </summary>
        internal static void PaintCellSelectionVistaBackground(Graphics g, Rectangle rect, Color backColor) {
            PaintColumnVistaBackground(g, rect, PaintAs.AsColumn, ColumnState.None, backColor, 0, false);
        }

        /// <summary>
        /// -1 tells the full overload to pick the default radius for paintAs.
        /// </summary>
        internal static void PaintColumnVistaBackground(Graphics g, Rectangle rect, PaintAs paintAs, ColumnState state, Color backColor, bool vertical) {
            PaintColumnVistaBackground(g, rect, paintAs, state, backColor, -1, vertical);
        }

        /// <summary>
        /// Layers the Vista look. First an opaque Window fill with a translucent back color
        /// (stronger when pressed), then a radial glow when hot or pressed, then a white gloss over
        /// the top band. The band is half the extent for buttons and a third otherwise; a column 24
        /// pixels high gets 8.
        /// </summary>
        internal static void PaintColumnVistaBackground(Graphics g, Rectangle rect, PaintAs paintAs, ColumnState state, Color backColor, int rectRadius, bool vertical) {
            bool down = (state & ColumnState.MouseDown) != 0;
            bool hotTrack = (state & ColumnState.MouseOver) != 0;

            // The default radius is 4 for buttons and 2 for everything else.
            int radius = (rectRadius != -1) ? rectRadius : ((paintAs == PaintAs.AsButton) ? 4 : 2);
            Rectangle topRect = rect;
            if (vertical) {
                topRect.Width = (paintAs == PaintAs.AsButton) ? (topRect.Width >> 1) : (topRect.Width / 3);
            } else {
                topRect.Height = (paintAs == PaintAs.AsButton) ? (topRect.Height >> 1) : (topRect.Height / 3);
            }

            // The Window color goes down first so the translucent back color blends over a known
            // color instead of over earlier content.
            using (GraphicsPath path = CreateRoundRectangle(rect, radius)) {
                using (Brush brush = new SolidBrush(Color.FromArgb(down ? 0xcc : 0x7f, backColor))) {
                    g.FillPath(SystemBrushes.Window, path);
                    g.FillPath(brush, path);
                }
            }

            // The glow is clipped to the rounded outline so the oversized ellipse does not spill
            // past the corners. The previous clip is restored in finally even if painting throws.
            if (hotTrack || down) {
                using (GraphicsPath path = CreateRoundRectangle(rect, radius)) {
                    Region oldClip = g.Clip;
                    g.SetClip(path, CombineMode.Replace);
                    try {
                        // The path gradient runs from a partly opaque center to a fully
                        // transparent edge of the same color, so the glow fades out toward the
                        // ellipse border.
                        using (GraphicsPath innerPath = CreateBottomRadialPath(rect)) {
                            using (PathGradientBrush pgb = new PathGradientBrush(innerPath)) {
                                Color bkColor = Color.FromArgb(0xff, 0x8d, 0xbd, 0xff);
                                int centerColorAlpha = 0xa0;
                                pgb.CenterColor = Color.FromArgb(centerColorAlpha, bkColor);
                                pgb.SurroundColors = new Color[] { Color.FromArgb(0x00, bkColor) };
                                g.FillPath(pgb, innerPath);
                            }
                        }
                    } finally {
                        g.SetClip(oldClip, CombineMode.Replace);
                    }
                }
            }

            // Skipped for empty bands. The path is built one pixel taller than the band and the
            // gradient rectangle one more pixel again, so the gradient ends just past the path
            // edge.
            if (topRect.Width > 0 && topRect.Height > 0) {
                topRect.Height++;
                using (GraphicsPath path = CreateTopRoundRectangle(topRect, radius)) {
                    topRect.Height++;
                    int colorAlpha = 153;
                    // Pressed weakens the gloss: (int)(0.4 * 153 + 0.5) = 61. The end alpha is a
                    // third of the start, 51 normally or 20 pressed.
                    if (down) {
                        colorAlpha = (int)(0.4f * colorAlpha + 0.5f);
                    }
                    Color bkColor = SystemColors.Window;
                    using (LinearGradientBrush lgb = new LinearGradientBrush(topRect, Color.FromArgb(colorAlpha, bkColor), Color.FromArgb(colorAlpha / 3, bkColor), vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical)) {
                        g.FillPath(lgb, path);
                    }
                }
            }
        }

        /// <summary>
        /// The outer color is traced on rect inset by one and the inner color on rect itself, drawn
        /// second so it wins where the two overlap.
        /// </summary>
        internal static void PaintVistaBorder(Graphics g, Rectangle rect, int radius, Color outerBorderColor, Color innerBorderColor) {
            Rectangle largerRect = rect;
            largerRect.Inflate(-1, -1);
            using (GraphicsPath path = CreateRoundRectangle(largerRect, radius)) {
                using (Pen pen = new Pen(outerBorderColor)) {
                    g.DrawPath(pen, path);
                }
            }

            largerRect.Inflate(-1, -1);
            using (GraphicsPath path = CreateRoundRectangle(rect, radius)) {
                using (Pen pen = new Pen(innerBorderColor)) {
                    g.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// Maps thumb flags to ColumnState bits, paints a Vista button with a transparent border so
        /// no white edge is added, outlines it in bkColor, and adds three grip lines once the thumb
        /// is longer than 20 pixels.
        /// </summary>
        internal static void DrawVistaScrollBarThumb(Graphics g, Rectangle r, Color foreColor, Color bkColor, bool rightToLeft, R.ScrollBarThumbState element_state) {
            ColumnState state = ColumnState.None;
            if ((element_state & R.ScrollBarThumbState.Pressed) != 0) {
                state |= ColumnState.MouseDown;
            }
            if ((element_state & R.ScrollBarThumbState.Disabled) != 0) {
                state |= ColumnState.Disabled;
            }
            if ((element_state & R.ScrollBarThumbState.Hovered) != 0) {
                state |= ColumnState.MouseOver;
            }
            bool vertical = (element_state & R.ScrollBarThumbState.Vertical) != 0;

            // Passing Color.Transparent makes PaintVistaButton skip its own border.
            PaintVistaButton(g, r, state, bkColor, Color.Transparent, 2, vertical);
            using (GraphicsPath path = CreateRoundRectangle(r, 2)) {
                using (Pen pen = new Pen(bkColor)) {
                    g.DrawPath(pen, path);
                }
            }


            Color endColor = Color.FromArgb(0x7f, bkColor);
            Point[] points = null;
            Rectangle smallerRect = Rectangle.Empty;
            if (vertical) {
                // Thumbs of 20 pixels or less get no grip. points stays null and the drawing block
                // below is skipped.
                if (r.Height > 20)
                    points = new Point[6];
                if (points != null) {
                    // The grip sits in a centered box 8 wide and 10 tall (10 by 8 for horizontal
                    // thumbs).
                    smallerRect = new Rectangle(
                        r.Left + (r.Width - 8) / 2,
                        r.Top + (r.Height - 10) / 2,
                        8, 10);
                    // i runs 0, 2, 4 and extraOffset 1, 2, 3, so the lines fall at offsets 1, 4
                    // and 7, three pixels apart.
                    int extraOffset = 1;
                    for (int i = 0; i < points.Length; i += 2) {
                        points[i] = new Point(smallerRect.Left, smallerRect.Top + i + extraOffset);
                        points[i + 1] = new Point(smallerRect.Right, smallerRect.Top + i + extraOffset);
                        ++extraOffset;
                    }
                }
            } else {
                if (r.Width > 20)
                    points = new Point[6];
                if (points != null) {
                    smallerRect = new Rectangle(
                        r.Left + (r.Width - 10) / 2,
                        r.Top + (r.Height - 8) / 2,
                        10, 8);
                    int extraOffset = 1;
                    for (int i = 0; i < points.Length; i += 2) {
                        points[i] = new Point(smallerRect.Left + i + extraOffset, smallerRect.Top);
                        points[i + 1] = new Point(smallerRect.Left + i + extraOffset, smallerRect.Bottom);
                        ++extraOffset;
                    }
                }
            }

            // The gradient rectangle is anchored at Point.Empty and sized 1.75 times the grip
            // extent (8 * 1.75 = 14) by 3, running across the lines from foreColor to half-alpha
            // bkColor.
            if (points != null && points.Length != 0) {
                using (Brush brush = new LinearGradientBrush(
                    new Rectangle(Point.Empty, vertical ? new Size((int)(smallerRect.Width * 1.75f), 3) : new Size(3, (int)(smallerRect.Height * 1.75f))),
                    foreColor, endColor,
                    vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical)) {
                    // The lines are drawn two pixels wide with that gradient.
                    using (Pen pen = new Pen(brush, 2.0f)) {
                        for (int i = 0; i < points.Length; i += 2) {
                            g.DrawLine(pen, points[i], points[i + 1]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints one scrollbar arrow button. Pressed or hot buttons get the full Vista button.
        /// Idle and disabled buttons get only an optional translucent fill and the bar's edge
        /// lines. The arrow is then drawn on top with a brush chosen by state.
        /// </summary>
        internal static void DrawVistaScrollBarButton(Graphics g, Rectangle r, Color foreColor, Color bkColor, bool rightToLeft, R.ScrollBarButtonState element_state) {
            Brush bkBrush = null;
            Brush textBrush = null;

            // Vertical buttons draw up or down arrows; horizontal ones draw left or right.
            // DecrementButton selects up or left.
            bool vert = (element_state & R.ScrollBarButtonState.Vertical) != 0;

            try {
                Color endColor = Color.FromArgb(0x7f, bkColor);

                // The first matching flag wins: Disabled uses a solid foreColor, Hovered a
                // diagonal gradient, Pressed a solid color, and idle adds a half-alpha background
                // fill plus the gradient. Every branch assigns textBrush.
                if ((element_state & R.ScrollBarButtonState.Disabled) != 0) {
                    textBrush = new SolidBrush(foreColor);
                } else if ((element_state & R.ScrollBarButtonState.Hovered) != 0) {
                    textBrush = new LinearGradientBrush(r, endColor, foreColor, vert ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal);
                } else if ((element_state & R.ScrollBarButtonState.Pressed) != 0) {
                    textBrush = new SolidBrush(foreColor);
                } else {
                    bkBrush = new SolidBrush(endColor);
                    textBrush = new LinearGradientBrush(r, endColor, foreColor, vert ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal);
                }

                // The same flag mapping as the thumb, so the Vista background reacts to pressed
                // and hot the same way.
                ColumnState state = ColumnState.None;
                if ((element_state & R.ScrollBarButtonState.Pressed) != 0) {
                    state |= ColumnState.MouseDown;
                }
                if ((element_state & R.ScrollBarButtonState.Disabled) != 0) {
                    state |= ColumnState.Disabled;
                }
                if ((element_state & R.ScrollBarButtonState.Hovered) != 0) {
                    state |= ColumnState.MouseOver;
                }
                // Only hot or pressed buttons get the rounded, bordered Vista button with
                // foreColor as the inner border color.
                if ((state & (ColumnState.MouseDown | ColumnState.MouseOver)) != 0) {
                    PaintVistaButton(g, r, state, bkColor, foreColor, 2, vert);
                } else {
                    if (bkBrush != null) {
                        g.FillRectangle(bkBrush, r);
                    }
                    PaintVistaBarBorder(g, r, bkColor, vert, rightToLeft);
                }

                if (vert && textBrush != null) {
                    if ((element_state & R.ScrollBarButtonState.DecrementButton) != 0) {
                        DrawUpArrow(g, r, textBrush);
                    } else {
                        DrawDownArrow(g, r, textBrush);
                    }
                } else {
                    if ((element_state & R.ScrollBarButtonState.DecrementButton) != 0) {
                        DrawLeftArrow(g, r, textBrush);
                    } else {
                        DrawRightArrow(g, r, textBrush);
                    }
                }
            } finally {
                if (bkBrush != null) {
                    bkBrush.Dispose();
                }
                if (textBrush != null) {
                    textBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Vista background with the given radius. A border is added only when borderColor is not
        /// exactly Color.Transparent: white on the inset rectangle and borderColor on the outer.
        /// </summary>
        internal static void PaintVistaButton(Graphics g, Rectangle rect, ColumnState cs, Color backColor, Color borderColor, int radius, bool vertical) {
            PaintColumnVistaBackground(g, rect, PaintAs.AsColumn, cs, backColor, radius, vertical);
            if (borderColor != Color.Transparent) {
                PaintVistaBorder(g, rect, radius, Color.White, borderColor);
            }
        }

        /// <summary>
        /// Vista header: an opaque Window fill inset by one, the Vista layers over the full
        /// rectangle (vertical gradient for rows), then the image and text. Columns also get the
        /// bottom and right separator.
        /// </summary>
        internal static void PaintVista(Graphics g, DrawLayout l, Rectangle rect, PaintAs paintAs) {
            bool hotTrack = (l.state & ColumnState.MouseOver) != 0;
            ColorData colors = PaintPopupRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintPopupLayout(g, l.rectangle, l, l.state == ColumnState.Up, hotTrack ? 1 : 0).DrawLayout();

            Rectangle smallRect = rect;
            smallRect.Inflate(-1, -1);
            g.FillRectangle(SystemBrushes.Window, smallRect);

            // Rows pass vertical true, so the gloss band takes a third of the width instead of the
            // height.
            PaintColumnVistaBackground(g, rect, paintAs, l.state, l.backColor, paintAs == PaintAs.AsRow);

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
            // Widening by one moves the right separator one pixel right, onto rect.Right, while
            // the bottom line starts at rect.X.
            if (paintAs == PaintAs.AsColumn) {
                rect.Width++;
                DrawColumnFlatBorder(g, rect, l.backColor);
            }
        }

        /// <summary>
        /// XP themed header. Columns are painted in place by the theme. Other kinds are painted
        /// into an off-screen bitmap with width and height swapped, then rotated onto the target,
        /// because the theme part is drawn horizontally.
        /// </summary>
        internal static void PaintXP(Graphics g, DrawLayout l, Rectangle rect, PaintAs paintAs) {
            bool hotTrack = (l.state & ColumnState.MouseOver) != 0;
            ColorData colors = PaintPopupRender(g, l.foreColor, l.backColor).Calculate();
            // extra layout
            LayoutData layout = PaintPopupLayout(g, l.rectangle, l, l.state == ColumnState.Up, hotTrack ? 1 : 0).DrawLayout();

            // background
            if (paintAs == PaintAs.AsColumn) {
                PaintColumnXPBackground(g, l.handle, rect, paintAs, l.state);
            } else {
                // For example, rect (5,50,40,20) gives a 20 by 40 bitmap. Rotating by -90 maps it
                // to x 0..40 and y -20..0, and the translation by (5, 20 + 50) lands it on
                // (5,50)-(45,70).
                Rectangle smallRect = new Rectangle(0, 0, rect.Height, rect.Width);
                Bitmap bitmap = new Bitmap(smallRect.Width, smallRect.Height);
                using (Graphics bitmapGraphics = Graphics.FromImage(bitmap)) {
                    PaintColumnXPBackground(bitmapGraphics, l.handle, smallRect, paintAs, l.state);
                }
                Matrix mat = new Matrix();
                // Right-to-left rotates the other way (+90) and translates by the rotated width
                // instead, so the bitmap still covers the same rectangle, mirrored.
                if (l.rightToLeft == RightToLeft.Yes) {
                    mat.Rotate(90.0f, MatrixOrder.Append);
                    mat.Translate(rect.X + smallRect.Height, rect.Y, MatrixOrder.Append);
                } else {
                    mat.Rotate(-90.0f, MatrixOrder.Append);
                    mat.Translate(rect.X, smallRect.Width + rect.Y, MatrixOrder.Append);
                }

                // The original transform is restored in finally, and the matrix and bitmap are
                // disposed there, even if drawing throws.
                Matrix oldMatrix = null;
                try {
                    oldMatrix = g.Transform;
                    g.Transform = mat;
                    g.DrawImageUnscaled(bitmap, smallRect);
                } finally {
                    g.Transform = oldMatrix;
                    mat.Dispose();
                    bitmap.Dispose();
                }
            }

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
        }

        /// <summary>
        /// Office-style header. The colors depend on state: disabled is flat face, hot fades from
        /// highlight toward DarkOrange, and normal fades from face to shadow.
        /// PaintColumnOfficeBackground draws the band, and the separator lines are added only when
        /// not hot.
        /// </summary>
        internal static void PaintOfficeUp(Graphics g, DrawLayout l, Rectangle rect, PaintAs paintAs) {
            bool hotTrack = (l.state & ColumnState.MouseOver) != 0;
            bool disabled = (l.state & ColumnState.Disabled) != 0;

            ColorData colors = PaintPopupRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintPopupLayout(g, l.rectangle, l, l.state == ColumnState.Up, hotTrack ? 1 : 0).DrawLayout();

            Color color, colorTo;
            if (disabled) {
                color = colors.buttonFace;
                colorTo = colors.buttonFace;
            } else if (hotTrack) {
                color = colors.highlight;
                colorTo = Color.DarkOrange;
            } else {
                color = colors.buttonFace;
                colorTo = colors.buttonShadow;
            }
            // The last argument mirrors the row gradient and separators for right-to-left.
            PaintColumnOfficeBackground(g, rect, color, colorTo, paintAs, hotTrack, disabled, l.rightToLeft == RightToLeft.Yes);

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);

            // When hot, the orange chamfered strip replaces the separators.
            if (hotTrack == false) {
                DrawOfficeBorder(g, rect, colors, paintAs, l.rightToLeft == RightToLeft.Yes);
            }
        }

        /// <summary>
        /// Flat up look for the idle, hot and preview paths. The background is chosen by state,
        /// then come the image and text, then a bottom and right separator for columns or a full
        /// frame otherwise, unless noBorders is set.
        /// </summary>
        internal static void PaintFlatUp(Graphics g, DrawLayout l, Rectangle rect, PaintAs paintAs, bool noBorders) {
            ColorData colors = PaintFlatRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintFlatLayout(g, l.rectangle, l, 
                (SystemInformation.HighContrast == false) ? l.state == ColumnState.Up : l.state != ColumnState.None,
                SystemInformation.HighContrast ? l.state == ColumnState.Down : false
                ).DrawLayout();

            // None and DropDownBtnUp are filled solid (shadow in high contrast, face otherwise).
            // Up, Down and MouseDown get a highlight and face dither. Other states, such as
            // MouseOver, leave the background unpainted.
            Brush brush = null;
            switch (l.state) {
                case ColumnState.None:
                case ColumnState.DropDownBtnUp:
                    if (SystemInformation.HighContrast)
                        brush = new SolidBrush(colors.buttonShadow);
                    else
                        brush = new SolidBrush(colors.buttonFace);
                    break;
                case ColumnState.Up:
                case ColumnState.Down:
                case ColumnState.MouseDown:
                    brush = CreateDitherBrush(colors.highlight, colors.buttonFace);
                    break;
            }

            // The brush is disposed in finally even if the fill throws.
            try {
                PaintColumnBackground(g, rect, brush);
            } finally {
                if (brush != null) {
                    brush.Dispose();
                    brush = null;
                }
            }

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
            if (!noBorders) {
                rect.X--;
                rect.Width++;
                // Columns get only the bottom and right lines, which shared edges turn into a
                // grid; rows and buttons get a full frame.
                if (paintAs == PaintAs.AsColumn) {
                    DrawColumnFlatBorder(g, rect, colors.buttonShadow);
                } else {
                    DrawFlatBorder(g, rect, colors.buttonShadow);
                }
            }
        }

        /// <summary>
        /// Both render helpers start from an enabled ColorOptions. They differ only in whether they
        /// set disabledTextDim.
        /// </summary>
        private static ColorOptions CommonRender(Graphics g, Color foreColor, Color backColor) {
            return new ColorOptions(g, foreColor, backColor, true);
        }
        /// <summary>
        /// disabledTextDim is set, but it only takes effect if enabled is false.
        /// </summary>
        internal static ColorOptions PaintFlatRender(Graphics g, Color foreColor, Color backColor) {
            ColorOptions options = CommonRender(g, foreColor, backColor);
            options.disabledTextDim = true;
            return options;
        }

        /// <summary>
        /// Draws the layout's image at imageStart. Enabled images are stretched to imageBounds'
        /// size; disabled ones are drawn grayed.
        /// </summary>
        internal static void PaintImage(Graphics g, LayoutData layout, bool disabled) {
            DrawManager.DrawImage(g, layout.options.image, layout.imageBounds, layout.imageStart, disabled);
        }

        /// <summary>
        /// An index outside the list or a null list draws nothing. The image is drawn at imageStart
        /// at the list's ImageSize, never disabled.
        /// </summary>
        internal static void DrawImage(Graphics g, ImageList images, int index, Rectangle rect, Point imageStart) {
            if (images != null && index >= 0 && index < images.Images.Count) {
                DrawImage(g, images.Images[index], new Rectangle(imageStart, images.ImageSize), imageStart, false);
            }
        }
        /// <summary>
        /// A null image is skipped, so layouts without an image cost nothing.
        /// </summary>
        internal static void DrawImage(Graphics g, Image image, Rectangle rect, Point imageStart, bool disabled) {
            if (image != null) {
                DrawImageCore(g, image, imageStart.X, imageStart.Y, rect, disabled);
            }
        }

        // Given an image, x,y location to draw, along with a suggested outside bounds, draw a scaled image
        // This is still lacking in error checking for RTL cases we're probably being somewhat inefficient here

        internal static void DrawImageCore(Graphics g, Image image, int xLoc, int yLoc, Rectangle rect, bool disabled) {
            // Disabled images larger than rect are first reduced to rect's size with
            // GetThumbnailImage, then drawn grayed at their own size. Enabled images are always
            // scaled into rect's width and height at (xLoc, yLoc).
            if (disabled) {
                if (image.Height > rect.Height || image.Width > rect.Width) {
                    image = image.GetThumbnailImage(rect.Width, rect.Height, null, IntPtr.Zero);
                }
                ControlPaint.DrawImageDisabled(g, image, xLoc, yLoc, SystemColors.ControlLight);
            } else {
                g.DrawImage(image, xLoc, yLoc, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Defaults shared by every layout: border 2, no padding, focus on the whole field, no
        /// checkmark, image and text from the DrawLayout, and right-to-left from its flag. graphics
        /// is left null, so callers must set it to get measured and aligned text.
        /// </summary>
        private static LayoutOptions CommonLayout(DrawLayout l) {
            return new LayoutOptions {
                client = l.rectangle,
                borderSize = 2,
                paddingSize = 0,
                maxFocus = true,
                focusOddEvenFixup = false,
                font = l.font,
                text = l.text,
                image = l.image,
                checkSize = 0,
                checkPaddingSize = 0,
                checkAlign = ContentAlignment.TopLeft,
                imageAlign = l.imageAlign,
                textAlign = l.textAlign,
                hintTextUp = false,
                shadowedText = false,
                sf = l.sf,
                layoutRTL = (RightToLeft.Yes == l.rightToLeft)
            };
        }

        /// <summary>
        /// The check variant uses border 2 and padding 1, the plain one border 1 and padding 2, so
        /// the field is inset by 3 either way. In high contrast the text is drawn shadowed.
        /// </summary>
        private static LayoutOptions PaintFlatLayout(Graphics g, Rectangle rect, DrawLayout l, bool up, bool check) {
            LayoutOptions options = CommonLayout(l);
            options.client = rect;
            options.borderSize = (check ? 2 : 1);
            options.paddingSize = (check ? 1 : 2);
            options.graphics = g;
            options.focusOddEvenFixup = false;
            // textOffset applies when not up, producing the one-pixel pressed shift.
            options.textOffset = !up;
            options.shadowedText = SystemInformation.HighContrast;
            return options;
        }

        /// <summary>
        /// Office band. The rectangle is filled (dithered with a lighter tint when disabled). When
        /// not hot, a 3-pixel gradient strip is added along the bottom for columns and buttons, or
        /// along the right edge (left in right-to-left) for rows. When hot, a chamfered strip is
        /// filled in colorTo along the bottom.
        /// </summary>
        internal static void PaintColumnOfficeBackground(Graphics g, Rectangle rect, Color color, Color colorTo, PaintAs paintAs, bool over, bool disabled, bool rtl) {
            using (Brush brush = disabled ? (Brush)CreateDitherBrush(ControlPaint.LightLight(color), color) : new SolidBrush(color)) {
                Rectangle rcFill = rect;
                g.FillRectangle(brush, rcFill);
            }

            if (over == false) {
                bool isVertical = paintAs == PaintAs.AsButton || paintAs == PaintAs.AsColumn;
                // The gradient rectangle is 4 pixels while the filled strip is 3, so the strip
                // uses the first three quarters of the gradient.
                Rectangle rcGradient = isVertical ?
                    new Rectangle(rect.X, rect.Bottom - 4, rect.Width, 4) :
                    new Rectangle(rect.Right - 4, rect.Y, 4, rect.Height);
                using (Brush brush = new LinearGradientBrush(
                    rcGradient,
                    (!isVertical && rtl) ? colorTo : color,
                    (!isVertical && rtl) ? color : colorTo,
                    isVertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal)) {
                    // For rows in right-to-left, the colors are swapped and the strip moves to the
                    // left edge, so colorTo stays on the outer edge.
                    Rectangle rcFill = isVertical ? new Rectangle(rect.X, rect.Bottom - 3, rect.Width, 3) :
                        rtl ? new Rectangle(rect.Left, rect.Y, 3, rect.Height) : new Rectangle(rect.Right - 3, rect.Y, 3, rect.Height);
                    g.FillRectangle(brush, rcFill);
                }
            } else {
                // The strip is a trapezoid 3 pixels tall whose bottom corners are cut at 45
                // degrees, built on a rectangle narrowed by one.
                using (GraphicsPath path = new GraphicsPath()) {
                    Rectangle rcBorder = rect;
                    rcBorder.Width--;
                    path.AddLine(rcBorder.X, rcBorder.Bottom - 3, rcBorder.Right, rcBorder.Bottom - 3);
                    path.AddLine(rcBorder.Right, rcBorder.Bottom - 3, rcBorder.Right - 3, rcBorder.Bottom);
                    path.AddLine(rcBorder.Right - 3, rcBorder.Bottom, rcBorder.X + 3, rcBorder.Bottom);
                    path.AddLine(rcBorder.X + 3, rcBorder.Bottom, rcBorder.X, rcBorder.Bottom - 3);
                    using (Brush brush = new SolidBrush(colorTo)) {
                        g.FillPath(brush, path);
                    }
                }
            }
        }

        /// <summary>
        /// A null brush means the state has no fill, and the existing pixels are left as they are.
        /// </summary>
        internal static void PaintColumnBackground(Graphics g, Rectangle rect, Brush background) {
            if (background != null) {
                g.FillRectangle(background, rect);
            }
        }

        /// <summary>
        /// Measures text with the plain layout in the up position, returning the unwrapped size at
        /// the client origin. layout.client is passed as the text rectangle, so alignment offsets
        /// do not matter. Requires a non-null sf when text is set.
        /// </summary>
        internal static Size MeasureText(Graphics g, DrawLayout l) {
            LayoutData layout = PaintLayout(g, l.rectangle, l, true).DrawLayout();
            return MeasureText(g, layout.client, Color.Empty, null, layout);
        }
        /// <summary>
        /// Text is drawn with the raw fore color from the options. Every call in this file passes
        /// drawFocus as false, so no focus rectangle is drawn here.
        /// </summary>
        internal static void PaintText(Graphics g, LayoutData layout, ColorData colors, bool drawFocus) {
            DrawManager.DrawText(g, layout.text, colors.options.foreColor, colors, layout);
            if (drawFocus) {
                DrawManager.DrawFocus(g, layout.focus, colors.options.foreColor, colors.options.backColor);
            }
        }

        /// <summary>
        /// Thin wrapper over ControlPaint's focus rectangle, taking fore and back colors so the
        /// dotted pattern contrasts with the header.
        /// </summary>
        private static void DrawFocus(Graphics g, Rectangle r, Color forecolor, Color bkcolor) {
            ControlPaint.DrawFocusRectangle(g, r, forecolor, bkcolor);
        }

        // Notice that we draw selectedNode state, to leave them indistinguishable - VSNET style
        internal static void DrawCheckBox(Graphics g, Rectangle r, NodeBase node) {
            // Node check boxes are always drawn flat.
            DrawCheckBox(g, r, node.Checked, node.Grayed, node.RadioCheck, true);
        }

        public static void DrawCheckBox(Graphics g, Rectangle r,
            bool Checked, bool Grayed, bool RadioCheck, bool Flat) {

            // Checked and Grayed combine as flags, so a grayed checked box gets both Checked and
            // Inactive. Flat replaces Normal, which is zero.
            ButtonState state = ((Checked) ? ButtonState.Checked : 0) | ((Grayed) ? ButtonState.Inactive : 0);
            state |= ((Flat) ? ButtonState.Flat : ButtonState.Normal);
            if (RadioCheck) {
                ControlPaint.DrawRadioButton(g, r, state);
            } else {
                ControlPaint.DrawCheckBox(g, r, state);
            }
        }


        /// <summary>
        /// Translates ContentAlignment to a string.LineAlignment in such a way that allows VSNET style clipping - meaning
        /// top clipped ... top clipped.
        /// This is a poor-man's override to vertically within a verticlly space character.  The better way to do this, if
        /// someone eventually supports it, is to use a custom linemeasurement
        /// </summary>
        /// <param name="align"></param>
        /// <returns></returns>
        public static StringAlignment TranslateLineAlignment(ContentAlignment align) {
            // Bottom is tested before middle, so a value combining both flags maps to Far.
            if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) {
                return StringAlignment.Far;
            }
            if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0) {
                return StringAlignment.Center;
            }

            return StringAlignment.Near;
        }

        /// <summary>
        /// Translates ContentAlignment to a string.LineAlignment in such a way that allows VSNET style clipping - meaning
        /// top clipped ... top clipped.
        /// </summary>
        /// <param name="align"></param>
        /// <returns></returns>
        internal static HorizontalAlignment TranslateAlignmentHorizontalAlignment(ContentAlignment align) {
            // Right is tested first, then center; anything else, including zero, is Left.
            if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) {
                return HorizontalAlignment.Right;
            }
            if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) {
                return HorizontalAlignment.Center;
            }

            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// In right-to-left, Near is the right side, so right alignments map to Near and left
        /// alignments to Far. Center stays Center.
        /// </summary>
        internal static StringAlignment TranslateRTLAlignment(bool RightToLeft, ContentAlignment align) {
            if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) {
              return (RightToLeft == false) ? StringAlignment.Far : StringAlignment.Near;
            } else if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) {
              return  StringAlignment.Center;
            } else {
              return (RightToLeft == false) ? StringAlignment.Near : StringAlignment.Far;
            }
        }

        /// <summary>
        /// Left-to-right version of the above: right maps to Far, center to Center, and the rest to
        /// Near.
        /// </summary>
        public static StringAlignment TranslateAlignment(ContentAlignment align) {
            if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) {
              return StringAlignment.Far;
            } else if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) {
              return  StringAlignment.Center;
            } else {
              return StringAlignment.Near;
            }
        }

        /// <summary>
        /// colors may be null here because the measuring path never reads it.
        /// </summary>
        private static Size MeasureText(Graphics g, Rectangle r, Color c, ColorData colors, LayoutData layout) {
            return DrawText(g, r, c, colors, layout, true);
        }
        private static void DrawText(Graphics g, Rectangle r, Color c, ColorData colors, LayoutData layout) {
            DrawText(g, r, c, colors, layout, false);
        }
        /// <summary>
        /// One routine both draws and measures, so both use the same string format adjustments. It
        /// returns Size.Empty for null text and when drawing. The template format is cloned and the
        /// clone disposed in finally, leaving the caller's format unchanged.
        /// </summary>
        private static Size DrawText(Graphics g, Rectangle r, Color c, ColorData colors, LayoutData layout, bool measureText) {
            Size TextSize = Size.Empty;

            if (layout.options.text == null)
                return Size.Empty;

            StringFormat sf = (StringFormat)(layout.options.sf.Clone());
           try {
              // The right-to-left flag is added on top of whatever flags the template already had.
              if (layout.options.layoutRTL) sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
              // Both axes come from the single ContentAlignment. For example, MiddleRight gives
              // horizontal Far and vertical Center.
              sf.Alignment = TranslateAlignment(layout.options.textAlign);
              sf.LineAlignment = TranslateLineAlignment(layout.options.textAlign);
              sf.HotkeyPrefix = HotkeyPrefix.Show;

              // adjust for gdi glyph antialiasing
              if ((layout.options.textAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) == 0) r.X--;
              // For non-centered text X has already moved left by one, so widening by one keeps
              // Right fixed. For example, (10,5,50,14) becomes (9,5,51,14). Centered text only
              // gains a pixel on the right.
              r.Width++;

              // The shadowed text is drawn in highlight one pixel down and right, then in
              // buttonShadow at the original place, reusing one brush by changing its color.
              // Measuring ignores the shadow.
              if (layout.options.shadowedText && !measureText) {
  #region Shadowed Drawing
                  r.Offset(1, 1);
                  using (SolidBrush b = new SolidBrush(colors.highlight)) {
                      g.DrawString(layout.options.text, layout.options.font, b, r, sf);
                      r.Offset(-1, -1);
                      b.Color = colors.buttonShadow;
                      g.DrawString(layout.options.text, layout.options.font, b, r, sf);
                  }
  #endregion
              } else {
                  if (measureText) {
                      // Measuring from a point gives the unwrapped size. ToSize truncates, so 37.8
                      // gives 37, unlike the Ceiling rounding used in CalcTextRectangle.
                      SizeF s = g.MeasureString(layout.options.text, layout.options.font, r.Location, sf);
                      TextSize = s.ToSize();
                  } else {
                      Brush b;
                      // System colors use the shared SystemBrushes brush, which is left
                      // undisposed. Any other color gets a new brush that is disposed after
                      // drawing.
                      b = c.IsSystemColor ? SystemBrushes.FromSystemColor(c) : new SolidBrush(c);
                      g.DrawString(layout.options.text, layout.options.font, b, r, sf);
                      if (!c.IsSystemColor) {
                          b.Dispose();
                      }
                  }
              }
          } finally {
            sf.Dispose();
          }
          return TextSize;
        }

        /// <summary>
        /// One-pixel solid frame on all four sides in color c.
        /// </summary>
        internal static void DrawFlatBorder(Graphics g, Rectangle r, Color c) {
            ControlPaint.DrawBorder(g, r, c, ButtonBorderStyle.Solid);
            r.Inflate(-1, -1);
        }

        /// <summary>
        /// Draws only the bottom and right edges, at Bottom - 1 and Right - 1. The top and left are
        /// left to the neighbouring cells, so adjacent headers share one separator.
        /// </summary>
        internal static void DrawColumnFlatBorder(Graphics g, Rectangle r, Color c) {
            using (Pen p = new Pen(c)) {
                g.DrawLines(p,
                    new Point[] {
                        new Point(r.X, r.Bottom - 1),
                        new Point(r.Right - 1, r.Bottom - 1),
                        new Point(r.Right - 1, r.Y)
                    });
            }
            r.Inflate(-1, -1);
        }
        /// <summary>
        /// Office separators are drawn as a white line with a lowButtonFace line beside it. Columns
        /// and buttons get a vertical pair at the right edge (the left in right-to-left), from 3
        /// below the top to 6 above the bottom. Rows get a white top line and a lowButtonFace
        /// bottom line.
        /// </summary>
        private static void DrawOfficeBorder(Graphics g, Rectangle r, ColorData colors, PaintAs paintAs, bool rtl) {
            using (Pen pen = new Pen(Color.White)) {
                switch (paintAs) {
                    case PaintAs.AsColumn:
                    case PaintAs.AsButton:
                        if (rtl) {
                            g.DrawLine(pen, r.Left, r.Top + 3, r.Left, r.Bottom - 6);
                        } else {
                            g.DrawLine(pen, r.Right, r.Top + 3, r.Right, r.Bottom - 6);
                        }
                        pen.Color = colors.lowButtonFace;
                        if (rtl) {
                            g.DrawLine(pen, r.Left - 1, r.Top + 3, r.Left - 1, r.Bottom - 6);
                        } else {
                            g.DrawLine(pen, r.Right - 1, r.Top + 3, r.Right - 1, r.Bottom - 6);
                        }

                        break;
                    // Row lines are shortened by 1 and 5 pixels at the ends, or 4 and 2 in
                    // right-to-left, so they clear the gradient strip on the outer edge.
                    case PaintAs.AsRow:
                        if (rtl) {
                            g.DrawLine(pen, r.Left + 4, r.Top, r.Right - 2, r.Top);
                            pen.Color = colors.lowButtonFace;
                            g.DrawLine(pen, r.Left + 4, r.Bottom - 1, r.Right - 2, r.Bottom - 1);
                        } else {
                            g.DrawLine(pen, r.Left + 1, r.Top, r.Right - 5, r.Top);
                            pen.Color = colors.lowButtonFace;
                            g.DrawLine(pen, r.Left + 1, r.Bottom - 1, r.Right - 5, r.Bottom - 1);
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// One-pixel 3D frame. Raised uses highlight on the top and left and shadow on the bottom
        /// and right; sunken swaps them. The pen is disposed in finally.
        /// </summary>
        private static void Draw3DLiteBorder(Graphics g, Rectangle r, ColorData colors, bool up) {
            Pen borderPen = new Pen(colors.highlight);
            try {
                // The first color must be set before the top and left lines; the second assignment
                // below picks the opposite color for the bottom and right.
                if (!up) {
                    borderPen.Color = colors.buttonShadow;
                }

                //Left lighter
                g.DrawLine(borderPen, r.Left, r.Top, r.Left, r.Bottom - 1);

                // Top lighter
                g.DrawLine(borderPen, r.Left, r.Top, r.Right - 1, r.Top);

                // Right and Bottom Darker
                borderPen.Color = (up) ? colors.buttonShadow : colors.highlight;

                //Right
                g.DrawLine(borderPen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);

                // bottom
                g.DrawLine(borderPen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
            } finally {
                if (borderPen != null)
                    borderPen.Dispose();
            }
        }

        // Layout and paint specifics for XPopup rendering

        internal static ColorOptions PaintPopupRender(Graphics g, Color foreColor, Color backColor) {
            // The popup palette is built the same way as the flat one.
            ColorOptions options = CommonRender(g, foreColor, backColor);
            options.disabledTextDim = true;
            return options;
        }

        /// <summary>
        /// paintedBorder is the border width, and the padding is 2 minus it, so border plus padding
        /// is always 2. High contrast callers pass 2 (no padding), the others 1 (one of each).
        /// </summary>
        internal static LayoutOptions PaintPopupLayout(Graphics g, Rectangle rect, DrawLayout l, bool up, int paintedBorder) {
            LayoutOptions options = CommonLayout(l);

            options.client = rect;
            options.borderSize = paintedBorder;
            // A paintedBorder above 2 would make padding negative and grow field past face.
            options.paddingSize = 2 - paintedBorder;
            options.graphics = g;
            options.hintTextUp = false;
            options.textOffset = !up;
            options.shadowedText = SystemInformation.HighContrast;

            return options;
        }

        /// <summary>
        /// Pressed lite look: highlight and face dither, offset text, and a solid one-pixel frame
        /// in windowText.
        /// </summary>
        internal static void PaintPopupDown(Graphics g, DrawLayout l, Rectangle rect) {
            ColorData colors = PaintPopupRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintPopupLayout(g, l.rectangle, l, false, SystemInformation.HighContrast ? 2 : 1).DrawLayout();

            // This brush is not wrapped in a try block, unlike the other painters.
            Brush brush = CreateDitherBrush(colors.highlight, colors.buttonFace);
            PaintColumnBackground(g, rect, brush);

            // The rectangle is shrunk and restored around the image and text calls, so the frame
            // is finally drawn on the original rectangle.
            rect.Inflate(-1, -1);

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
            rect.Inflate(1, 1);
            ControlPaint.DrawBorder(g, rect, colors.windowText, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Hover lite look. Only the None state (value 0) gets a dithered background; other states
        /// leave it unpainted. High contrast draws a two-tone double frame by hand; otherwise a
        /// raised lite border.
        /// </summary>
        internal static void PaintPopupOver(Graphics g, DrawLayout l, Rectangle rect) {
            ColorData colors = PaintPopupRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintPopupLayout(g, l.rectangle, l, l.state == ColumnState.Up, SystemInformation.HighContrast ? 2 : 1).DrawLayout();

            Brush b = null;
            // Comparing with 0 matches only ColumnState.None exactly, not every state without the
            // hover bit.
            if (l.state == 0)
                b = CreateDitherBrush(colors.highlight, colors.buttonFace);

            try {
                PaintColumnBackground(g, rect, b);
            } finally {
                if (b != null) {
                    b.Dispose();
                    b = null;
                }
            }

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);

            // Draw the border
            if (SystemInformation.HighContrast) {
                // Drawing order matters where lines overlap. The windowFrame lines come first,
                // then the outer highlight on the top and left, then the inner shadow on the
                // bottom and right, which overwrites part of the earlier frame.
                using (Pen pen = new Pen(colors.windowFrame))
                using (Pen pen1 = new Pen(colors.highlight))
                using (Pen pen2 = new Pen(colors.buttonShadow)) {
                    // Inner Border
                    g.DrawLine(pen,
                        rect.Left + 1,
                        rect.Top + 1,
                        rect.Right - 2,
                        rect.Top + 1);
                    g.DrawLine(pen,
                        rect.Left + 1,
                        rect.Top + 1,
                        rect.Left + 1,
                        rect.Bottom - 2);
                    g.DrawLine(pen,
                        rect.Left,
                        rect.Bottom - 1,
                        rect.Right,
                        rect.Bottom - 1);
                    g.DrawLine(pen,
                        rect.Right - 1,
                        rect.Top,
                        rect.Right - 1,
                        rect.Bottom);
                    //TopLeft outer highlight
                    g.DrawLine(pen1,
                        rect.Left,
                        rect.Top,
                        rect.Right,
                        rect.Top);
                    g.DrawLine(pen1,
                        rect.Left,
                        rect.Top,
                        rect.Left,
                        rect.Bottom);

                    // BottomRight outer border
                    g.DrawLine(pen2,
                        rect.Left + 1,
                        rect.Bottom - 2,
                        rect.Right - 2,
                        rect.Bottom - 2);
                    g.DrawLine(pen2,
                        rect.Right - 2,
                        rect.Top + 1,
                        rect.Right - 2,
                        rect.Bottom - 2);
                }
                // This inset only changes the local copy; nothing later reads it.
                rect.Inflate(-1, -1);
            } else {
                // Raised lite border: highlight on the top and left, shadow on the bottom and
                // right.
                Draw3DLiteBorder(g, rect, colors, true);
            }

        }

        /// <summary>
        /// Normal lite look: solid face, a layout with a one-pixel border, the image and text, then
        /// a raised lite frame.
        /// </summary>
        internal static void PaintPopupUp(Graphics g, DrawLayout l, Rectangle rect) {
            ColorData colors = PaintPopupRender(g, l.foreColor, l.backColor).Calculate();

            Brush b = null;
            // The background is filled before the layout is computed because it does not depend on
            // the layout.
            b = new SolidBrush(colors.buttonFace);
            try {
                PaintColumnBackground(g, rect, b);
            } finally {
                if (b != null) {
                    b.Dispose();
                    b = null;
                }
            }

            // Text is offset only when the state is not Up.
            LayoutData layout = PaintPopupLayout(g, l.rectangle, l, l.state == ColumnState.Up, 1).DrawLayout();

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);
            Draw3DLiteBorder(g, rect, colors, true);
        }

        /// <summary>
        /// Pressed standard look: PaintWorker with up false gives a dither fill and a flat shadow
        /// frame.
        /// </summary>
        internal static void PaintDown(Graphics g, DrawLayout l, Rectangle rect) {
            PaintWorker(g, false, l, rect);
        }

        /// <summary>
        /// Hover uses the same raised painting as up.
        /// </summary>
        internal static void PaintOver(Graphics g, DrawLayout l, Rectangle rect) {
            PaintUp(g, l, rect);
        }

        /// <summary>
        /// PaintWorker with up true gives a solid face and a raised 3D border.
        /// </summary>
        internal static void PaintUp(Graphics g, DrawLayout l, Rectangle rect) {
            PaintWorker(g, true, l, rect);
        }

        /// <summary>
        /// The standard palette uses CommonRender without text dimming.
        /// </summary>
        internal static ColorOptions PaintRender(Graphics g, Color foreColor, Color backColor) {
            return CommonRender(g, foreColor, backColor);
        }

        /// <summary>
        /// Keeps CommonLayout's border 2 and padding 0, and only sets graphics, client and the
        /// pressed text offset.
        /// </summary>
        private static LayoutOptions PaintLayout(Graphics g, Rectangle rect, DrawLayout l, bool up) {
            LayoutOptions options = CommonLayout(l);

            options.graphics = g;
            options.client = rect;
            options.textOffset = !up;

            return options;
        }

        /// <summary>
        /// Shared classic painter. Up fills with face and draws a two-ring raised border through
        /// Draw3DBorder. Down fills with the highlight and face dither and draws a solid one-pixel
        /// shadow frame.
        /// </summary>
        private static void PaintWorker(Graphics g, bool up, DrawLayout l, Rectangle rect) {
            ColorData colors = PaintRender(g, l.foreColor, l.backColor).Calculate();
            LayoutData layout = PaintLayout(g, l.rectangle, l, up).DrawLayout();

            // The cast gives both branches of the conditional the common type Brush.
            Brush b = up ? (Brush)(new SolidBrush(colors.buttonFace)) : CreateDitherBrush(colors.highlight, colors.buttonFace);
            try {
                PaintColumnBackground(g, rect, b);
            } finally {
                if (b != null) {
                    b.Dispose();
                    b = null;
                }
            }

            bool disabled = (l.state & ColumnState.Disabled) != 0;

            DrawManager.PaintImage(g, layout, disabled);
            DrawManager.PaintText(g, layout, colors, false);

            // The sunken 3D border is never reached from here, because down uses ControlPaint's
            // solid frame instead.
            if (up) {
                Draw3DBorder(g, l, rect, colors, up);
            } else {
                ControlPaint.DrawBorder(g, rect, colors.buttonShadow, ButtonBorderStyle.Solid);
            }
        }

        // Notice that the 3Dborder draws colors specified by the user in background color

        // 3D Border and colors internals
        private static void Draw3DBorder(Graphics g, DrawLayout l, Rectangle bounds, ColorData colors, bool raised) {
            // Use a different code path if the user has specified a backColor
            // And we're in HighContrast mode
            // That's because they've followed the MSDN example of setting
            // BackColor = SystemColors.Control and we shouldn't draw
            // the high contrast appearance for the window itself, since they really
            // want to draw the control in "system colors"
            if (l.backColor != SystemColors.Control &&
                SystemInformation.HighContrast) {
                // The high contrast raised variant may change the bounds through ref; the normal
                // variants draw two rings on the given bounds.
                if (raised) {
                    // Use the old more "high contrast" border
                    Draw3DBorderHighContrastRaised(g, ref bounds, colors);
                } else {
                    // A sunken custom color in high contrast gets a single frame in a darker
                    // version of the back color instead of two rings.
                    ControlPaint.DrawBorder(g, bounds, ControlPaint.Dark(l.backColor), ButtonBorderStyle.Solid);
                }
            } else {
                // PaintWorker calls Draw3DBorder only with raised true, so this path ends in
                // Draw3DBorderRaised.
                if (raised) {
                    Draw3DBorderRaised(g, ref bounds, colors);
                } else {
                    Draw3DBorderNormal(g, ref bounds, colors);
                }
            }
            // adjust border thickness
            bounds.Inflate(-2, -2);
        }

        /// <summary>
        /// Draws two rings: an outer highlight on the top and left with shadowDark on the bottom
        /// and right, and an inner ring of light and shadow. It then shrinks bounds through ref by
        /// 1 on the top and left and 3 in size.
        /// </summary>
        private static void Draw3DBorderHighContrastRaised(Graphics g, ref Rectangle bounds, ColorData colors) {

            // ToKnownColor is zero for colors that are not known colors, so only a face that is
            // the Control known color counts as original.
            bool origColors = colors.buttonFace.ToKnownColor() == SystemColors.Control.ToKnownColor();

            // With original colors the shared system pens are used and never disposed. Otherwise
            // one owned pen is created and recolored for each ring.
            Pen pen1 = (!origColors) ? new Pen(colors.highlight) : SystemPens.ControlLightLight;
            g.DrawLine(pen1, bounds.X, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y);
            g.DrawLine(pen1, bounds.X, bounds.Y, bounds.X, bounds.Y + bounds.Height - 1);

            // Recoloring the same owned pen means the single Dispose at the end releases it.
            if (origColors) {
                pen1 = SystemPens.ControlDarkDark;
            } else {
                pen1.Color = colors.buttonShadowDark;
            }
            // these intentionally throw exceptions if colors.ButtonShadowDark or SystemColors.ControlDarkDark calls throw exceptions
            g.DrawLine(pen1, bounds.X, bounds.Y + bounds.Height - 1, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);
            g.DrawLine(pen1, bounds.X + bounds.Width - 1, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);
            // The inner top and left use ControlLight in high contrast and Control otherwise, or
            // highlight and face for custom colors.
            if (origColors) {
                if (SystemInformation.HighContrast) {
                    pen1 = SystemPens.ControlLight;
                } else {
                    pen1 = SystemPens.Control;
                }
            } else {
                if (SystemInformation.HighContrast) {
                    pen1.Color = colors.highlight;
                } else {
                    pen1.Color = colors.buttonFace;
                }
            }

            g.DrawLine(pen1, bounds.X + 1, bounds.Y + 1, bounds.X + bounds.Width - 2, bounds.Y + 1);
            g.DrawLine(pen1, bounds.X + 1, bounds.Y + 1, bounds.X + 1, bounds.Y + bounds.Height - 2);

            if (origColors) {
                pen1 = SystemPens.ControlDark;
            } else {
                pen1.Color = colors.buttonShadow;
            }

            g.DrawLine(pen1, bounds.X + 1, bounds.Y + bounds.Height - 2, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 2);
            g.DrawLine(pen1, bounds.X + bounds.Width - 2, bounds.Y + 1, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 2);

            // Only the owned pen is disposed. The system pens are shared.
            if (!origColors) {
                pen1.Dispose();
            }

            // For example, bounds (0,0,50,20) become (1,1,47,17).
            bounds.X = bounds.X + 1;
            bounds.Y = bounds.Y + 1;
            bounds.Width = bounds.Width - 3;
            bounds.Height = bounds.Height - 3;

        }
        /// <summary>
        /// Sunken two-ring border: shadowDark on the outer top and left, highlight on the outer
        /// bottom and right, face on the inner top and left, and ControlLight or face on the inner
        /// bottom and right.
        /// </summary>
        private static void Draw3DBorderNormal(Graphics g, ref Rectangle bounds, ColorData colors) {
            Pen pen1 = new Pen(colors.buttonShadowDark);
            g.DrawLine(pen1, bounds.X, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y);
            g.DrawLine(pen1, bounds.X, bounds.Y, bounds.X, bounds.Y + bounds.Height - 1);
            pen1.Color = colors.highlight;
            g.DrawLine(pen1, bounds.X, bounds.Y + bounds.Height - 1, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);
            g.DrawLine(pen1, bounds.X + bounds.Width - 1, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);
            pen1.Color = colors.buttonFace;
            g.DrawLine(pen1, bounds.X + 1, bounds.Y + 1, bounds.X + bounds.Width - 2, bounds.Y + 1);
            g.DrawLine(pen1, bounds.X + 1, bounds.Y + 1, bounds.X + 1, bounds.Y + bounds.Height - 2);
            // The inner bottom and right use ControlLight only when the face is exactly the
            // Control known color.
            if (colors.buttonFace.ToKnownColor() == SystemColors.Control.ToKnownColor()) {
                pen1.Color = SystemColors.ControlLight;
            } else {
                pen1.Color = colors.buttonFace;
            }
            g.DrawLine(pen1, bounds.X + 1, bounds.Y + bounds.Height - 2, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 2);
            g.DrawLine(pen1, bounds.X + bounds.Width - 2, bounds.Y + 1, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 2);
            pen1.Dispose();
        }

        /// <summary>
        /// Raised two-ring border. It tests the unsnapped options.backColor, rather than the
        /// snapped buttonFace, to decide whether to use system pens.
        /// </summary>
        private static void Draw3DBorderRaised(Graphics g, ref Rectangle bounds, ColorData colors) {
            // Original colors use SystemPens throughout. A custom color uses one owned pen,
            // recolored for each ring and disposed at the end.
            bool origColors = colors.options.backColor.ToKnownColor() == SystemColors.Control.ToKnownColor();
            Pen pen1 = (!origColors) ? new Pen(colors.highlight) : SystemPens.ControlLightLight;

            g.DrawLine(pen1, bounds.X, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y);
            g.DrawLine(pen1, bounds.X, bounds.Y, bounds.X, bounds.Y + bounds.Height - 1);
            if (origColors) {
                pen1 = SystemPens.ControlDarkDark;
            } else {
                pen1.Color = colors.buttonShadowDark;
            }

            g.DrawLine(pen1, bounds.X, bounds.Y + bounds.Height - 1, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);
            g.DrawLine(pen1, bounds.X + bounds.Width - 1, bounds.Y, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);

            if (origColors) {
                if (SystemInformation.HighContrast) {
                    pen1 = SystemPens.ControlLight;
                } else {
                    pen1 = SystemPens.Control;
                }
            } else {
                pen1.Color = colors.buttonFace;
            }
            g.DrawLine(pen1, bounds.X + 1, bounds.Y + 1, bounds.X + bounds.Width - 2, bounds.Y + 1);
            g.DrawLine(pen1, bounds.X + 1, bounds.Y + 1, bounds.X + 1, bounds.Y + bounds.Height - 2);

            if (origColors) {
                pen1 = SystemPens.ControlDark;
            } else {
                pen1.Color = colors.buttonShadow;
            }
            g.DrawLine(pen1, bounds.X + 1, bounds.Y + bounds.Height - 2, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 2);
            g.DrawLine(pen1, bounds.X + bounds.Width - 2, bounds.Y + 1, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 2);
            if (!origColors) {
                pen1.Dispose();
            }
        }

        /// <summary>
        /// Complements each RGB channel and keeps alpha. For example, (255, 10, 200, 0) gives (255,
        /// 245, 55, 255).
        /// </summary>
        internal static Color InvertColor(Color input) {
            return Color.FromArgb(input.A, (byte)~input.R, (byte)~input.G, (byte)~input.B);
        }


        #region UxTheme
        /// <summary>
        /// A plus glyph is the closed tree state and a minus glyph the open state.
        /// </summary>
        internal static void DrawPlusMinusButtonThemed(Graphics g, IntPtr handle, bool plus, Rectangle bounds) {
            int partID = UxTheme.TreeViewParts.TVP_GLYPH;
            int state = (plus) ? UxTheme.GLPS_CLOSED : UxTheme.GLPS_OPENED;
            DrawThemedElement(g, handle, UxTheme.WindowClasses.TreeView, bounds, partID, state);
        }

        /// <summary>
        /// Themed node check boxes take their flags straight from the node.
        /// </summary>
        internal static void DrawCheckBoxThemed(Graphics g, IntPtr handle, Rectangle bounds, NodeBase node) {
            DrawCheckBoxThemed(g, handle, bounds, node.Checked, node.Grayed, node.RadioCheck);
        }

        // Notice that we draw node.Selected state, to leave them indistinguishable - VSNET style
        public static void DrawCheckBoxThemed(Graphics g, IntPtr handle, Rectangle bounds,
             bool Checked, bool Grayed, bool RadioCheck) {

            // Radio and check parts have separate state sets. Grayed selects the disabled states,
            // and Checked picks checked or unchecked within them.
            int partID = RadioCheck ? UxTheme.BP_RADIOBUTTON : UxTheme.BP_CHECKBOX;
            int state = 0;

            if (RadioCheck) {
                if (Grayed) {
                    state = (Checked ? UxTheme.RBS_CHECKEDDISABLED : UxTheme.RBS_UNCHECKEDDISABLED);
                } else {
                    state = (Checked ? UxTheme.RBS_CHECKEDNORMAL : UxTheme.RBS_UNCHECKEDNORMAL);
                }
            } else {
                if (Grayed) {
                    state = (Checked ? UxTheme.CBS_CHECKEDDISABLED : UxTheme.CBS_UNCHECKEDDISABLED);
                } else {
                    state = (Checked ? UxTheme.CBS_CHECKEDNORMAL : UxTheme.CBS_UNCHECKEDNORMAL);
                }
            }

            DrawThemedElement(g, handle, UxTheme.WindowClasses.Button, bounds, partID, state);
        }

        internal static void DrawDropDownButtonThemed(Graphics g, IntPtr handle, Rectangle bounds, bool over, bool pushed) {
            int partID = UxTheme.CP_DROPDOWNBUTTON;
            // Pressed takes priority over hot, and hot over normal.
            int state = pushed ? UxTheme.CBXS_PRESSED : (over ? UxTheme.CBXS_HOT : UxTheme.CBXS_NORMAL);
            DrawThemedElement(g, handle, UxTheme.WindowClasses.ComboBox, bounds, partID, state);
        }

        internal static void DrawDialogButtonThemed(Graphics g, IntPtr handle, Rectangle bounds, bool disabled, bool over, bool pushed) {
            int partID = UxTheme.BP_PUSHBUTTON;
            // Priority is disabled, then pressed, then hot, then normal.
            int state = disabled ? UxTheme.PBS_DISABLED : (pushed ? UxTheme.PBS_PRESSED : (over ? UxTheme.PBS_HOT : UxTheme.PBS_NORMAL));

            state += 5; // DialogButtons are PUSHBUTTON+5

            // The ControlLight fill shows through any transparent parts of the themed button.
            g.FillRectangle(SystemBrushes.ControlLight, bounds);
            DrawThemedElement(g, handle, UxTheme.WindowClasses.Button, bounds, partID, state);
        }

        /// <summary>
        /// Status bar gripper pane drawn with state 1.
        /// </summary>
        internal static void DrawSizeGripBackgroundThemed(Graphics g, IntPtr handle, Rectangle bounds) {
            int partID = UxTheme.SP_GRIPPERPANE;
            int state = 1;

            DrawThemedElement(g, handle, UxTheme.WindowClasses.Status, bounds, partID, state);
        }

        /// <summary>
        /// The gripper glyph itself, drawn with the same fixed state.
        /// </summary>
        internal static void DrawSizeGripThemed(Graphics g, IntPtr handle, Rectangle bounds) {
            int partID = UxTheme.SP_GRIPPER;
            int state = 1;

            DrawThemedElement(g, handle, UxTheme.WindowClasses.Status, bounds, partID, state);
        }

        /// <summary>
        /// Up and down choose the part. Pressed wins over hot, and anything else uses state 1.
        /// </summary>
        internal static void DrawSpinButtonThemed(Graphics g, IntPtr handle, Rectangle bounds, bool up, bool pressed, bool over) {
            int partID = up ? UxTheme.SPNP_UP : UxTheme.SPNP_DOWN;
            int state = pressed ? UxTheme.UPS_PRESSED : (over ? UxTheme.DNS_HOT : 1);
            DrawThemedElement(g, handle, UxTheme.WindowClasses.Spin, bounds, partID, state);
        }

        internal static void DrawScrollBarTrackThemed(Graphics g, IntPtr handle, Rectangle bounds, bool vert, bool upper, bool pressed, bool enabled) {
            int partID = vert ? (upper ? UxTheme.SBP_UPPERTRACKVERT : UxTheme.SBP_LOWERTRACKVERT) : (upper ? UxTheme.SBP_UPPERTRACKHORZ : UxTheme.SBP_LOWERTRACKHORZ);
            // The pressed and disabled contributions are ORed: pressed alone gives 3, disabled
            // alone gives 5, and both give 7.
            int state = (pressed ? 3 : 0) | (enabled ? 0 : 5);
            DrawThemedElement(g, handle, UxTheme.WindowClasses.ScrollBar, bounds, partID, state);
        }

        /// <summary>
        /// Draws the thumb in its state first, then the gripper part over it with state 0.
        /// </summary>
        internal static void DrawScrollBarThumbButtonThemed(Graphics g, IntPtr handle, Rectangle bounds, bool vert, bool disabled, bool pressed, bool over) {
            int partID = vert ? UxTheme.SBP_THUMBBTNVERT : UxTheme.SBP_THUMBBTNHORZ;
            int state = disabled ? UxTheme.SCRBS_DISABLED : (pressed ? UxTheme.SCRBS_PRESSED : (over ? UxTheme.SCRBS_HOT : UxTheme.SCRBS_NORMAL));

            DrawThemedElement(g, handle, UxTheme.WindowClasses.ScrollBar, bounds, partID, state);

            partID = vert ? UxTheme.SBP_GRIPPERVERT : UxTheme.SBP_GRIPPERHORZ;
            DrawThemedElement(g, handle, UxTheme.WindowClasses.ScrollBar, bounds, partID, 0);
        }

        /// <summary>
        /// A split bar reuses the scrollbar thumb part, with only the normal or disabled state.
        /// </summary>
        internal static void DrawSplitBarThemed(Graphics g, IntPtr handle, Rectangle bounds, bool vert, bool disabled) {
            int partID = vert ? UxTheme.SBP_THUMBBTNVERT : UxTheme.SBP_THUMBBTNHORZ;
            int state = disabled ? UxTheme.SCRBS_DISABLED : UxTheme.SCRBS_NORMAL;

            DrawThemedElement(g, handle, UxTheme.WindowClasses.ScrollBar, bounds, partID, state);
        }

        internal static void DrawScrollBarButtonThemed(Graphics g, IntPtr handle, Rectangle bounds, bool vert, bool up, bool disabled, bool pressed, bool over) {
            int partID = UxTheme.SBP_ARROWBTN;
            int state = 0;
            // up selects the up arrow on vertical bars and the left arrow on horizontal ones. The
            // priority is disabled, pressed, hot, then normal.
            if (vert) {
                if (disabled)
                    state = up ? UxTheme.ABS_UPDISABLED : UxTheme.ABS_DOWNDISABLED;
                else if (pressed)
                    state = up ? UxTheme.ABS_UPPRESSED : UxTheme.ABS_DOWNPRESSED;
                else if (over)
                    state = up ? UxTheme.ABS_UPHOT : UxTheme.ABS_DOWNHOT;
                else
                    state = up ? UxTheme.ABS_UPNORMAL : UxTheme.ABS_DOWNNORMAL;
            } else {
                if (disabled)
                    state = up ? UxTheme.ABS_LEFTDISABLED : UxTheme.ABS_RIGHTDISABLED;
                else if (pressed)
                    state = up ? UxTheme.ABS_LEFTPRESSED : UxTheme.ABS_RIGHTPRESSED;
                else if (over)
                    state = up ? UxTheme.ABS_LEFTHOT : UxTheme.ABS_RIGHTHOT;
                else
                    state = up ? UxTheme.ABS_LEFTNORMAL : UxTheme.ABS_RIGHTNORMAL;
            }

            DrawThemedElement(g, handle, UxTheme.WindowClasses.ScrollBar, bounds, partID, state);
        }
        #endregion

        #region Arrows used by Scrollbars

        /// <summary>
        /// The color overloads wrap the brush versions with a temporary solid brush that is
        /// disposed after the fill.
        /// </summary>
        internal static void DrawLeftArrow(Graphics g, Rectangle r, Color color) {
            using (Brush brush = new SolidBrush(color)) {
                DrawLeftArrow(g, r, brush);
            }
        }

        internal static void DrawRightArrow(Graphics g, Rectangle r, Color color) {
            using (Brush brush = new SolidBrush(color)) {
                DrawRightArrow(g, r, brush);
            }
        }

        internal static void DrawDownArrow(Graphics g, Rectangle r, Color color) {
            using (Brush brush = new SolidBrush(color)) {
                DrawDownArrow(g, r, brush);
            }
        }

        internal static void DrawUpArrow(Graphics g, Rectangle r, Color color) {
            using (Brush brush = new SolidBrush(color)) {
                DrawUpArrow(g, r, brush);
            }
        }

        /// <summary>
        /// Callers can use this to reserve room for a sort arrow of the same width the arrow
        /// painters use.
        /// </summary>
        internal static int GetSortArrowWidth() {
            return horz_arrow_width;
        }

        /// <summary>
        /// Down triangle in a 9 by 5 box centered in r. Points (5,5), (1,0) and (10,0) give a flat
        /// top and an apex at the bottom. For example, r (0,0,17,17) gives offsets 4 and 6, so the
        /// points become (9,11), (5,6) and (14,6).
        /// </summary>
        internal static void DrawDownArrow(Graphics g, Rectangle r, Brush brush) {
            using (GraphicsPath path = new GraphicsPath()) {
                int cx = horz_arrow_width;
                int cy = horz_arrow_height;
                // Integer halving centers the box. Odd spare space puts the extra pixel on the
                // right and bottom.
                int x = (r.Width - cx) / 2;
                int y = (r.Height - cy) / 2;

                Point[] pts = new Point[] {
                new Point(cy,cy),
                new Point(1,0),
                new Point(cx+1,0)};

                for (int i = 0; i < pts.Length; ++i) {
                    pts[i].Offset(r.Left + x, r.Top + y);
                }

                path.AddPolygon(pts);
                g.FillPath(brush, path);
            }
        }

        /// <summary>
        /// Up triangle in the same box: base from (0,6) to (10,6) and apex at (5,0).
        /// </summary>
        internal static void DrawUpArrow(Graphics g, Rectangle r, Brush brush) {
            using (GraphicsPath path = new GraphicsPath()) {
                int cx = horz_arrow_width;
                int cy = horz_arrow_height;
                int x = (r.Width - cx) / 2;
                int y = (r.Height - cy) / 2;

                Point[] pts = new Point[] {
                new Point(0,cy+1),
                new Point(cx+1,cy+1),
                new Point(cy,0)};

                for (int i = 0; i < pts.Length; ++i) {
                    pts[i].Offset(r.Left + x, r.Top + y);
                }

                path.AddPolygon(pts);
                g.FillPath(brush, path);
            }
        }

        /// <summary>
        /// Left arrow uses the swapped 5 by 9 box. Apex (1,5) points left, and the base runs from
        /// (6,0) to (6,10).
        /// </summary>
        internal static void DrawLeftArrow(Graphics g, Rectangle r, Brush brush) {
            using (GraphicsPath path = new GraphicsPath()) {
                int cx = horz_arrow_height;
                int cy = horz_arrow_width;
                int x = (r.Width - cx) / 2;
                int y = (r.Height - cy) / 2;

                Point[] pts = new Point[] {
                new Point(1,cx),
                new Point(cx+1,0),
                new Point(cx+1,cy+1)};

                for (int i = 0; i < pts.Length; ++i) {
                    pts[i].Offset(r.Left + x, r.Top + y);
                }

                path.AddPolygon(pts);
                g.FillPath(brush, path);
            }
        }

        /// <summary>
        /// Right arrow mirrors the left one: base from (1,0) to (1,10), apex at (6,5).
        /// </summary>
        internal static void DrawRightArrow(Graphics g, Rectangle r, Brush brush) {
            using (GraphicsPath path = new GraphicsPath()) {
                int cx = horz_arrow_height;
                int cy = horz_arrow_width;
                int x = (r.Width - cx) / 2;
                int y = (r.Height - cy) / 2;

                Point[] pts = new Point[] {
                new Point(1,0),
                new Point(cx+1,cx),
                new Point(1,cy+1)};

                for (int i = 0; i < pts.Length; ++i) {
                    pts[i].Offset(r.Left + x, r.Top + y);
                }

                path.AddPolygon(pts);
                g.FillPath(brush, path);
            }
        }
        #endregion

        #region Button style rendering

        /// <summary>
        /// Draws only the border of a button in the chosen style. None returns immediately. Flat
        /// draws a one-pixel ControlDark frame. LiteBorder draws a one-pixel raised or sunken
        /// frame. Classic draws a two-ring bevel, with an extra fore-color frame for the default
        /// button.
        /// </summary>
        internal static void DrawButtonBorder(Graphics g, int x, int y, int width, int height, ButtonState state, ButtonStyle barStyle, Color foreColor, Color backColor, bool isDefault) {
            switch (barStyle) {
                case ButtonStyle.None:
                    return;
                case ButtonStyle.Flat:
                    using (Pen p = new Pen(SystemColors.ControlDark)) {
                        // Width and height are reduced by one because DrawRectangle covers one
                        // pixel past them.
                        g.DrawRectangle(p, x, y, width - 1, height - 1);
                    }
                    break;
                case ButtonStyle.LiteBorder:
                    using (Pen darkPen = new Pen(SystemColors.ControlLightLight)) {
                        // LiteBorder is raised unless Pushed is set: ControlLightLight on the top
                        // and left and ControlDark on the bottom and right, swapped when pushed.
                        bool isFlat = (state & ButtonState.Pushed) == 0;
                        if (!isFlat) {
                            darkPen.Color = SystemColors.ControlDark;
                        }

                        // Left lighter
                        Rectangle r = new Rectangle(x, y, width, height);
                        g.DrawLine(darkPen, r.Left, r.Top, r.Left, r.Bottom - 1);

                        // Top lighter
                        g.DrawLine(darkPen, r.Left, r.Top, r.Right - 1, r.Top);

                        // Right and Bottom Darker
                        darkPen.Color = (isFlat) ? SystemColors.ControlDark : SystemColors.ControlLightLight;
                        g.DrawLine(darkPen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                        g.DrawLine(darkPen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    }

                    break;
                case ButtonStyle.Classic:
                    Color darkColor;
                    Color lightShadow;
                    Color innerTopLeft;
                    Color highlight;

                    // Classic colors come in outer and inner pairs. Pushed default buttons get a
                    // plain dark outer ring with the inner ring in back color. Other pushed
                    // buttons get a reversed bevel. Normal buttons get light outer top and left
                    // edges and dark bottom and right edges.
                    if ((state & ButtonState.Pushed) != 0) {
                        if (isDefault) {
                            darkColor = SystemColors.ControlDark;
                            lightShadow = darkColor;
                            innerTopLeft = backColor;
                            highlight = backColor;
                        } else {
                            darkColor = SystemColors.ControlDarkDark;
                            lightShadow = SystemColors.ControlLightLight;
                            innerTopLeft = SystemColors.ControlDark;
                            highlight = SystemColors.ControlLight;
                        }
                    } else {
                        darkColor = SystemColors.ControlLightLight;
                        lightShadow = SystemColors.ControlDarkDark;
                        innerTopLeft = SystemColors.ControlLight;
                        highlight = SystemColors.ControlDark;
                    }

                    // The default frame is drawn only when the button is at least 2 by 2. The
                    // bevel is then drawn one pixel inside it.
                    if (isDefault) {
                        if (width >= 2 && height >= 2) {
                            using (Pen defaultPen = new Pen(foreColor)) {
                                defaultPen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                                g.DrawRectangle(defaultPen, x, y, width, height);
                            }
                            ++x;
                            ++y;
                            width -= 2;
                            height -= 2;
                        }
                    }

                    // The bevel needs at least 4 by 4. Each pen color draws an L-shaped pair of
                    // lines: outer top and left, outer bottom and right, inner top and left, then
                    // inner bottom and right.
                    if (width >= 4 && height >= 4) {
                        using (Pen pen = new Pen(darkColor)) {
                            pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                            g.DrawLine(pen, x, y + height - 2, x, y);
                            g.DrawLine(pen, x + 1, y, x + width - 2, y);

                            pen.Color = lightShadow;
                            g.DrawLine(pen, x + width - 1, y, x + width - 1, y + height - 1);
                            g.DrawLine(pen, x + width - 2, y + height - 1, x, y + height - 1);

                            pen.Color = innerTopLeft;
                            g.DrawLine(pen, x + 1, y + height - 3, x + 1, y + 1);
                            g.DrawLine(pen, x + 2, y + 1, x + width - 3, y + 1);

                            pen.Color = highlight;
                            g.DrawLine(pen, x + width - 2, y + 1, x + width - 2, y + height - 2);
                            g.DrawLine(pen, x + width - 3, y + height - 2, x + 1, y + height - 2);
                        }
                        x += 2;
                        y += 2;
                        width -= 4;
                        height -= 4;
                    }
                    break;
            }
        }

        /// <summary>
        /// A zero or negative size draws nothing. Otherwise the button is filled with backColor and
        /// the border for barStyle is drawn on top.
        /// </summary>
        internal static void DrawButton(Graphics g, int x, int y, int width, int height, ButtonState state, Color foreColor, Color backColor, bool isDefault, ButtonStyle barStyle) {
            if (width > 0 && height > 0) {
                using (Brush b = new SolidBrush(backColor)) {
                    g.FillRectangle(b, x, y, width, height);
                }

                DrawButtonBorder(g, x, y, width, height, state, barStyle, foreColor, backColor, isDefault);
            }
        }

        /// <summary>
        /// ControlPaint draws the arrow button, and the chosen button style adds its border over
        /// it.
        /// </summary>
        internal static void DrawScrollButton(Graphics g, int x, int y, int width, int height, ScrollButton button, ButtonState state, Color foreColor, Color backColor, ButtonStyle barStyle) {
            ControlPaint.DrawScrollButton(g, x, y, width, height, button, state);
            DrawButtonBorder(g, x, y, width, height, state, barStyle, foreColor, backColor, false);
        }

        #endregion

        /// <summary>
        /// Builds a closed outline with quarter arcs of diameter 2 * radius at each corner, joined
        /// by straight edges. Radius 0 gives a plain rectangle. The outline runs to r.Right and
        /// r.Bottom. For example, (0,0,40,20) with radius 4 puts the arcs in 8 by 8 boxes at (0,0),
        /// (32,0), (32,12) and (0,12). The caller disposes the path.
        /// </summary>
        internal static GraphicsPath CreateRoundRectangle(Rectangle r, int radius) {
            GraphicsPath path = new GraphicsPath();
            int roundSize = radius * 2;
            // Arcs start at 180, 270, 0 and 90 degrees, tracing the outline clockwise from the
            // top-left corner.
            if (radius > 0) {
                path.AddArc(r.Left, r.Top, roundSize, roundSize, 180, 90);
            }
            path.AddLine(r.Left + radius, r.Top, r.Left + r.Width - radius, r.Top);
            if (radius > 0) {
                path.AddArc(r.Left + r.Width - roundSize, r.Top, roundSize, roundSize, 270, 90);
            }
            path.AddLine(r.Left + r.Width, r.Top + radius, r.Left + r.Width, r.Top + r.Height - radius);
            if (radius > 0) {
                path.AddArc(r.Left + r.Width - roundSize, r.Top + r.Height - roundSize, roundSize, roundSize, 0, 90);
            }
            path.AddLine(r.Left + r.Width - radius, r.Top + r.Height, r.Left + radius, r.Top + r.Height);
            if (radius > 0) {
                path.AddArc(r.Left, r.Top + r.Height - roundSize, roundSize, roundSize, 90, 90);
            }
            path.AddLine(r.Left, r.Top + r.Height - radius, r.Left, r.Top + radius);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Same as CreateRoundRectangle, but only the top corners are rounded. The sides run
        /// straight down to a square bottom edge.
        /// </summary>
        internal static GraphicsPath CreateTopRoundRectangle(Rectangle r, int radius) {
            GraphicsPath path = new GraphicsPath();
            int roundSize = radius * 2;
            if (radius > 0) {
                path.AddArc(r.Left, r.Top, roundSize, roundSize, 180, 90);
            }
            path.AddLine(r.Left + radius, r.Top, r.Left + r.Width - radius, r.Top);
            if (radius > 0) {
                path.AddArc(r.Left + r.Width - roundSize, r.Top, roundSize, roundSize, 270, 90);
            }
            path.AddLine(r.Left + r.Width, r.Top + radius, r.Left + r.Width, r.Top + r.Height);
            path.AddLine(r.Left + r.Width, r.Top + r.Height, r.Left, r.Top + r.Height);
            path.AddLine(r.Left, r.Top + r.Height, r.Left, r.Top + radius);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Ellipse for the Vista glow. It starts 0.35 of the width to the left and is 1.7 widths
        /// wide, so it is centered horizontally. It starts 0.15 of the height above the top and is
        /// 2.3 heights tall, so its center lies on the bottom edge. For example, (0,0,100,20) gives
        /// (-35,-3,170,46) centered at (50,20).
        /// </summary>
        internal static GraphicsPath CreateBottomRadialPath(Rectangle r) {
            GraphicsPath path = new GraphicsPath();
            RectangleF rect = r;
            rect.X = rect.X - r.Width * 0.35f;
            rect.Y = rect.Y - r.Height * 0.15f;
            rect.Width = rect.Width * 1.7f;
            rect.Height = rect.Height * 2.3f;
            path.AddEllipse(rect);
            path.CloseFigure();
            return path;
        }
    }
}
