/*
 * Hosts a RichTextBox whose paragraphs and runs are mirrored into the Text dependency property as
 * one string: an optional header between two '|' characters holding the formatted ranges joined by
 * ';', then the plain text with one line per paragraph. Typing only sets Changes; the string is
 * rebuilt by NotifyEdit when focus leaves or after each formatting command, and UpdateContent
 * rebuilds the document when Text is set from outside. _LastContentHash, a SHA-1 of the last
 * string synced in either direction, lets the Text callback ignore the value NotifyEdit itself
 * writes. Formatting commands tag the selection with a font size of 1.0 so the affected inlines
 * can be found afterwards.
 */
using Solvelin.WPFTools.Colors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvelin.WPFTools.Controls.Rtb
{
    public partial class RtbUC : UserControl
    {
        /// <summary>
        /// Set by the box's TextChanged handler and cleared after each save or external load;
        /// losing focus writes Text only while it is set.
        /// </summary>
        private bool _Changes = false;
        /// <summary>
        /// Surrounds the header; on load, only a string whose first character is this one is parsed
        /// as header plus body.
        /// </summary>
        private char _HeaderSeparator = '|';
        /// <summary>
        /// Joins the per-run format entries inside the header, and splits them again on load.
        /// </summary>
        private char _FormatSeparator = ';';
        private SolidColorBrush _DefaultBrush = new SolidColorBrush(DefaultColors.Color(ColorName.Black));
        /// <summary>
        /// Foreground colours that mark each style; runs are recoloured with these when a style is
        /// toggled and when content is loaded, and unstyled text gets _DefaultBrush.
        /// </summary>
        private SolidColorBrush _ItalicBrush = new SolidColorBrush(Color.FromArgb(255, 65, 105, 225));
        private SolidColorBrush _SuperScriptBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
        private SolidColorBrush _SubScriptBrush = new SolidColorBrush(Color.FromArgb(255, 60, 179, 113));

        public RtbVM VM { get; set; }
        /// <summary>
        /// SHA-1 string of the Text value the document was last loaded from or saved to;
        /// Text_Callback compares against it to tell external values from the control's own.
        /// </summary>
        private string _LastContentHash;

        /// <summary>
        /// Bound content in the header-plus-text form; the default is null, which loads as an empty
        /// document.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
                typeof(RtbUC), new PropertyMetadata(defaultValue: null, Text_Callback));

        #region EVENTS
        private bool Changes
        {
            get { return _Changes; }
            set { _Changes = value; }
        }
        #endregion
        #region PROPERTIES
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Runs on every Text change. A value whose hash equals the last synced one is NotifyEdit's
        /// own write and is ignored, so the document is not rebuilt. Otherwise the document is
        /// rebuilt with TextChanged detached, so the rebuild does not set Changes, and Changes is
        /// then cleared.
        /// </summary>
        private static void Text_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RtbUC This = (RtbUC)d;
            string NewTextHash = This.CalculateHash((string)e.NewValue);
            if (NewTextHash != This._LastContentHash)
            {
                This.rtb.TextChanged -= This.rtb_TextChanged;
                This.UpdateContent((string)e.NewValue);
                This.rtb.TextChanged += This.rtb_TextChanged;
                This.Changes = false;
            }
        }
        #endregion

        public RtbUC()
        {
            this.InitializeComponent();
            this.VM = new RtbVM();
            this.Loaded += RtbUC_Loaded;
        }

        /// <summary>
        /// The box's handlers are attached on first load; the Loaded handler detaches itself so a
        /// later reload does not attach them again.
        /// </summary>
        private void RtbUC_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= RtbUC_Loaded;
            this.rtb.TextChanged += this.rtb_TextChanged;
            this.rtb.LostFocus += this.rtb_LostFocus;
            this.rtb.GotFocus += this.rtb_GotFocus;
        }

        /// <summary>
        /// Copies a binding validation error message into the view model, and clears it when the
        /// error is removed.
        /// </summary>
        private void This_BindingValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                this.VM.ErrMessage = e.Error.ErrorContent.ToString();
            }
            else
            {
                this.VM.ErrMessage = null;
            }
        }

        private void rtb_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Changes = true;
        }

        private void rtb_GotFocus(object sender, RoutedEventArgs e)
        {
            // Gaining focus shows the error message if one is set.
            this.VM.UpdateErrMessageVisibility(true);
        }

        // Update logic
        private void rtb_LostFocus(object sender, RoutedEventArgs e)
        {
            this.VM.UpdateErrMessageVisibility(false);
            // Typed edits reach Text only here, when focus leaves with Changes set.
            if (this.Changes == true)
            {
                this.NotifyEdit();
            }
        }

        public void ReturnFocus()
        {
            if (this.rtb != null)
            {
                this.rtb.Focus();
            }
        }

        /// <summary>
        /// Clears italic, colour and super/subscript from the selection; ApplyTypograhpy with
        /// Normal leaves every tagged inline at Normal with _DefaultBrush whichever branch it
        /// takes. NotifyEdit runs even with an empty selection and re-saves the current content.
        /// </summary>
        public void ResetFormat()
        {
            if (this.rtb != null)
            {
                if (this.rtb.Selection.Text.Length > 0)
                {
                    this.rtb.Selection.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
                    this.rtb.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, this._DefaultBrush);
                    ApplyTypograhpy(FontVariants.Normal, this._DefaultBrush);
                }
            }
            this.NotifyEdit();
        }

        public void SetItalicStyle()
        {
            if (this.rtb != null)
            {
                // TextRange.GetPropertyValue returns DependencyProperty.UnsetValue when the
                // selection mixes values, so these type checks skip mixed selections and the
                // toggle only acts on uniformly styled text.
                if ((this.rtb.Selection.Text.Length > 0) && (this.rtb.Selection.GetPropertyValue(TextElement.FontStyleProperty) is FontStyle) && (this.rtb.Selection.GetPropertyValue(TextElement.ForegroundProperty) is System.Windows.Media.Brush))
                {
                    FontStyle FS = (FontStyle)this.rtb.Selection.GetPropertyValue(TextElement.FontStyleProperty);
                    // Normal becomes italic; any other style becomes normal.
                    if (FS == FontStyles.Normal)
                    {
                        this.rtb.Selection.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Italic);
                    }
                    else
                    {
                        this.rtb.Selection.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
                    }
                    // Recolours the toggled inlines to match their new italic state.
                    CheckItalicColor();
                }
            }
            this.NotifyEdit();
        }

        public void SetSuperScriptStyle()
        {
            if (this.rtb != null)
            {
                // Applying superscript to a selection that is already superscript turns it back to
                // normal.
                if (this.rtb.Selection.Text.Length > 0)
                {
                    ApplyTypograhpy(FontVariants.Superscript, this._SuperScriptBrush);
                }
            }
            this.NotifyEdit();
        }

        public void SetSubScriptStyle()
        {
            if (this.rtb != null)
            {
                // Toggles like superscript, using the subscript variant and brush.
                if (this.rtb.Selection.Text.Length > 0)
                {
                    ApplyTypograhpy(FontVariants.Subscript, this._SubScriptBrush);
                }
            }
            this.NotifyEdit();

        }

        /// <summary>
        /// Toggles a typographic variant on the selection. Setting the selection's font size to 1.0
        /// splits runs at the selection edges and tags the selected inlines; the loop finds inlines
        /// at 1.0, restores the box's font size, and turns the variant off where it is already on,
        /// otherwise sets it with cBrush. Every top-level inline of every paragraph then has its
        /// colour re-checked, which only changes inlines at FontVariants.Normal.
        /// </summary>
        private void ApplyTypograhpy(FontVariants cFontVariant, System.Windows.Media.Brush cBrush)
        {
            rtb.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, 1.0);
            foreach (Block IB in rtb.Document.Blocks)
            {
                if (IB is Paragraph)
                {
                    Paragraph par = (Paragraph)IB;
                    foreach (Inline I in par.Inlines)
                    {
                        if (I.FontSize == 1.0)
                        {
                            I.FontSize = rtb.FontSize;
                            if (Typography.GetVariants(I) == cFontVariant)
                            {
                                I.SetValue(TextElement.ForegroundProperty, _DefaultBrush);
                                Typography.SetVariants(I, FontVariants.Normal);
                            }
                            else
                            {
                                I.SetValue(TextElement.ForegroundProperty, cBrush);
                                Typography.SetVariants(I, cFontVariant);
                            }
                        }
                        CheckItalicColor(I);
                    }
                }
            }
        }

        /// <summary>
        /// Recolours only the selected inlines, found with the same font-size-1.0 tag as
        /// ApplyTypograhpy.
        /// </summary>
        private void CheckItalicColor()
        {
            rtb.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, 1.0);
            foreach (Block IB in rtb.Document.Blocks)
            {
                if (IB is Paragraph)
                {
                    Paragraph par = (Paragraph)IB;
                    foreach (Inline I in par.Inlines)
                    {
                        if (I.FontSize == 1.0)
                        {
                            I.FontSize = rtb.FontSize;
                            CheckItalicColor(I);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Colour for an inline without a variant: _ItalicBrush if italic, else _DefaultBrush.
        /// Superscript and subscript inlines keep their own brush whether italic or not.
        /// </summary>
        private void CheckItalicColor(Inline cInline)
        {
            FontStyle FS = cInline.FontStyle;
            if (Typography.GetVariants(cInline) == FontVariants.Normal)
            {
                if (FS == FontStyles.Italic)
                {
                    cInline.SetValue(TextElement.ForegroundProperty, _ItalicBrush);
                }
                else
                {
                    cInline.SetValue(TextElement.ForegroundProperty, _DefaultBrush);
                }
            }
        }

        /// <summary>
        /// Serialises the document into Text. Each Run adds its text and, if it has any style, an
        /// entry with paragraph index, offset within that paragraph and length. Example: paragraph
        /// 0 holding plain "Hello " and italic "world" gives one entry for paragraph 0, offset 6,
        /// length 5 with "i", and text "Hello world"; with no entries Text is just the text.
        /// Inlines other than Run add neither text nor offset.
        /// </summary>
        private void NotifyEdit()
        {
            // Splits runs containing line breaks into paragraphs first, so each paragraph maps to
            // exactly one line of the saved text.
            CheckParagraphs();
            RichTextBox v_Rtb = this.rtb;
            StringBuilder Content = new StringBuilder();
            List<FormatDesc> Format = new List<FormatDesc>();
            int ParCount  = v_Rtb.Document.Blocks.Count;
            int ParagraphID = 0;
            foreach (System.Windows.Documents.Paragraph Par in v_Rtb.Document.Blocks)
            {
                // Offsets restart at 0 in each paragraph, matching how UpdateContent reads them
                // back per line.
                int Start = 0;
                foreach (System.Windows.Documents.Inline I in Par.Inlines)
                {
                    if (I is System.Windows.Documents.Run)
                    {
                        System.Windows.Documents.Run R = I as System.Windows.Documents.Run;
                        Content.Append(R.Text);
                        FormatDesc FD = new FormatDesc(ParagraphID, Start, R.Text.Length);
                        GetFormat(FD, R);
                        Start += R.Text.Length;
                        if (FD.Desc.Count > 0)
                        {
                            Format.Add(FD);
                        }
                    }
                }
                ParagraphID++;
                // A line break goes between paragraphs but not after the last, so N paragraphs
                // reload as N lines.
                if (ParagraphID < ParCount)
                {
                    Content.AppendLine();
                }
            }
            string ResultText;
            if (Format.Count == 0)
            {
                ResultText = Content.ToString();
            }
            else
            {
                ResultText = string.Format("{0}{1}{0}{2}", _HeaderSeparator, string.Join(_FormatSeparator.ToString(), Format), Content.ToString());
            }
            // The hash is stored before Text is set so that Text_Callback recognises this value
            // and skips the rebuild.
            _LastContentHash = CalculateHash(ResultText);
            this.Text = ResultText;
            this.Changes = false;
        }

        /// <summary>
        /// Replaces each paragraph that has a run containing CR or LF with one new paragraph per
        /// line: the line pieces of those runs become unstyled Runs, and the paragraph's other
        /// inlines keep their style in the line they stood on; the new paragraphs are placed where
        /// the old paragraph was. A block that is no paragraph (a pasted list or table) first
        /// becomes a paragraph of its text. ParagraphID tracks the current index in the live
        /// collection, which grows as pieces are inserted.
        /// </summary>
        private void CheckParagraphs()
        {
            RichTextBox v_Rtb = this.rtb;
            int ParagraphID = 0;
            // Loops over copies of blocks and inlines because the collection is changed inside the
            // loop.
            foreach (Block Bl in v_Rtb.Document.Blocks.ToArray())
            {
                Paragraph Par = Bl as Paragraph;
                if (Par == null)
                {
                    Par = new Paragraph(new Run(new TextRange(Bl.ContentStart, Bl.ContentEnd).Text.TrimEnd('\r', '\n')));
                    v_Rtb.Document.Blocks.InsertBefore(Bl, Par);
                    v_Rtb.Document.Blocks.Remove(Bl);
                }
                bool ChangePar = false;
                List<Paragraph> NewParagraphs = new List<Paragraph>() { new Paragraph() };
                // Each inline with the new paragraph of its line, moved there only if the paragraph is split.
                List<KeyValuePair<Paragraph, Inline>> LineInlines = new List<KeyValuePair<Paragraph, Inline>>();
                foreach (Inline I in Par.Inlines.ToArray())
                {
                    System.Windows.Documents.Run R = I as System.Windows.Documents.Run;
                    if (R != null && ((R.Text.Contains('\r')) || (R.Text.Contains('\n'))))
                    {
                        ChangePar = true;
                        string[] lParagraphs = R.Text.Split(new string[] { "\r\n", "\n", "\r" },
                                StringSplitOptions.None);
                        LineInlines.Add(new KeyValuePair<Paragraph, Inline>(NewParagraphs.Last(), new Run() { Text = lParagraphs[0] }));
                        foreach (string s in lParagraphs.Skip(1))
                        {
                            Paragraph NewPar = new Paragraph();
                            LineInlines.Add(new KeyValuePair<Paragraph, Inline>(NewPar, new Run() { Text = s }));
                            NewParagraphs.Add(NewPar);
                        }
                    }
                    else
                    {
                        LineInlines.Add(new KeyValuePair<Paragraph, Inline>(NewParagraphs.Last(), I));
                    }
                }
                if (ChangePar)
                {
                    foreach (KeyValuePair<Paragraph, Inline> LineInline in LineInlines)
                    {
                        if (LineInline.Value.Parent == Par)
                        {
                            Par.Inlines.Remove(LineInline.Value);
                        }
                        LineInline.Key.Inlines.Add(LineInline.Value);
                    }
                    v_Rtb.Document.Blocks.Remove(Par);
                    foreach (Paragraph NewPar in NewParagraphs)
                    {
                        // After the removal the block at ParagraphID is the one that followed Par,
                        // so inserting before it keeps the pieces in order at Par's place; after the
                        // last block they are added at the end.
                        Block NextBlock = v_Rtb.Document.Blocks.ElementAtOrDefault(ParagraphID);
                        if (NextBlock == null)
                        {
                            v_Rtb.Document.Blocks.Add(NewPar);
                        }
                        else
                        {
                            v_Rtb.Document.Blocks.InsertBefore(NextBlock, NewPar);
                        }
                        ParagraphID++;
                    }
                }
                else
                {
                    ParagraphID++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the document from a stored string: splits off the header, parses each
        /// ';'-separated entry into a FormatDesc, splits the body on CRLF, LF or CR, and builds one
        /// paragraph per line from the entries whose ParagraphID equals that line's index. Null or
        /// empty content leaves the document empty.
        /// </summary>
        private void UpdateContent(string Content)
        {
            BlockCollection col = this.rtb.Document.Blocks;
            col.Clear();
            if (!string.IsNullOrEmpty(Content))
            {
                string Header, Body;
                ParseFormat(Content, out Header, out Body);
                string[] FormatDefsRaw = Header.Split(_FormatSeparator);
                List<FormatDesc> Formats = FormatDefsRaw.Select(x => new FormatDesc(x)).ToList();
                int ParagraphID = 0;
                string[] Paragraphs = Body.Split(new string[] { "\r\n", "\n", "\r" },
                                    StringSplitOptions.None);
                foreach (string s in Paragraphs)
                {
                    col.Add(this.CreateParagraph(Formats.Where(x => x.ParagraphID == ParagraphID).ToArray(), s));
                    ParagraphID++;
                }
            }
            this._LastContentHash = CalculateHash(Content);
        }

        /// <summary>
        /// Maps a run's style to entry codes: "i" for italic, plus "p" for superscript or "b" for
        /// subscript, never both. A run with none gets no codes and NotifyEdit drops its entry.
        /// </summary>
        private void GetFormat(FormatDesc cFormat, System.Windows.Documents.Run cRun)
        {
            if (cRun.FontStyle == FontStyles.Italic)
            {
                cFormat.AddDesc("i");
            }
            if (Typography.GetVariants(cRun) == FontVariants.Superscript)
            {
                cFormat.AddDesc("p");
            }
            else if (Typography.GetVariants(cRun) == FontVariants.Subscript)
            {
                cFormat.AddDesc("b");
            }
        }

        /// <summary>
        /// Reverses GetFormat and also applies each style's brush; when italic and a variant are
        /// both present, the variant brush, set last, wins.
        /// </summary>
        private void SetFormat(FormatDesc cFormat, System.Windows.Documents.Run cRun)
        {
            if (cFormat.Desc.Contains("i"))
            {
                cRun.FontStyle = FontStyles.Italic;
                cRun.Foreground = _ItalicBrush;
            }
            if (cFormat.Desc.Contains("p"))
            {
                Typography.SetVariants(cRun, FontVariants.Superscript);
                cRun.Foreground = _SuperScriptBrush;
            }
            else if (cFormat.Desc.Contains("b"))
            {
                Typography.SetVariants(cRun, FontVariants.Subscript);
                cRun.Foreground = _SubScriptBrush;
            }
        }

        /// <summary>
        /// Splits a stored string into header and body. Example: "|A;B|text" gives header "A;B" and
        /// body "text". Without a leading '|', or without a second '|', the whole input is the
        /// body; null, empty or whitespace-only input leaves both empty.
        /// </summary>
        private void ParseFormat(string Input, out string Header, out string Body)
        {
            Header = string.Empty;
            Body = string.Empty;
            if (string.IsNullOrWhiteSpace(Input))
            {
                return;
            }
            else
            {
                if (Input[0] == _HeaderSeparator)
                {
                    // Searches from index 1 to the end for the closing separator.
                    int idxSep = Input.IndexOf(_HeaderSeparator, 1, Input.Length - 1);
                    if (idxSep > 0)
                    {
                        Header = Input.Substring(1, idxSep - 1);
                        Body = Input.Substring(idxSep + 1);
                    }
                    else
                    {
                        Body = Input;
                    }
                }
                else
                {
                    Body = Input;
                }
            }
        }

        /// <summary>
        /// Builds one paragraph from a line and its format entries, expected in ascending Begin
        /// order without overlap. For each entry it emits the unstyled gap since the previous
        /// entry's end, then the entry's text styled by SetFormat. Example: "Hello world" with an
        /// italic entry at 6, length 5, gives "Hello " and italic "world", and Begin becomes 11.
        /// </summary>
        private Paragraph CreateParagraph(FormatDesc[] FormatDefs, string Source)
        {
            Paragraph p = new Paragraph();
            InlineCollection Container = p.Inlines;
            if (FormatDefs.Length == 0)
            {
                Container.Add(new Run() { Text = Source });
            }
            else
            {
                List<FormatDesc> workingList = new List<FormatDesc>(FormatDefs);
                // Sentinel starting at the line's end with length 0: its gap emits any text after
                // the last entry, e.g. "!" in "Hello world!", and CheckPositions rejects its own
                // empty range.
                workingList.Add(new FormatDesc(-1, Source.Length, 0));
                int Begin = 0;
                System.Windows.Documents.Run InsertRun = null;
                foreach (FormatDesc f in workingList)
                {
                    string NonFormattedText = string.Empty, FormattedText = string.Empty;
                    if (f.IsValid)
                    {
                        // An entry out of range, or starting before the previous end, fails
                        // CheckPositions, so that gap or text is skipped rather than throwing.
                        if (CheckPositions(Source, Begin, f.Begin - Begin))
                        {
                            NonFormattedText = Source.Substring(Begin, f.Begin - Begin);
                        }
                        if (CheckPositions(Source, f.Begin, f.Length))
                        {
                            FormattedText = Source.Substring(f.Begin, f.Length);
                        }
                        if (NonFormattedText.Length > 0)
                        {
                            InsertRun = new Run() { Text = NonFormattedText };
                            Container.Add(InsertRun);
                        }
                        if (FormattedText.Length > 0)
                        {
                            InsertRun = new Run() { Text = FormattedText };
                            Container.Add(InsertRun);
                            SetFormat(f, InsertRun);
                        }
                        Begin = f.Begin + f.Length;
                    }
                }
            }
            return p;
        }

        /// <summary>
        /// True only for a non-empty range lying wholly inside Source. Example: for a 5-character
        /// string, (4, 1) passes while (5, 0) and (3, 3) fail.
        /// </summary>
        private bool CheckPositions(string Source, int Begin, int Length)
        {
            int L = Source.Length;
            if ((Begin >= 0) && (Begin <= L - 1) && (Begin + Length <= L) && (Length >= 1))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// SHA-1 of the UTF-8 bytes, written as the bytes' decimal values run together and used
        /// only for equality checks; null hashes the same as the empty string.
        /// </summary>
        private string CalculateHash(string Input)
        {
            using (var hashAlg = new SHA1Managed())
            {
                hashAlg.ComputeHash(Encoding.UTF8.GetBytes(Input ?? string.Empty));
                return string.Join("", hashAlg.Hash);
            }
        }

        private void rtb_KeyDown(object sender, KeyEventArgs e)
        {
            if (((Keyboard.Modifiers & ModifierKeys.Control) > 0) && (e.Key == Key.I || e.Key == Key.T))
            {
                this.SetItalicStyle();
            }
        }

        private void rtb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void rtb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

    }
}
