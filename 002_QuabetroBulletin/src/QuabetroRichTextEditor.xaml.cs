/*
 * Hosts a WPF RichTextBox for editing bulletins and keeps the page colour in a string property
 * beside the document. Toolbar buttons open the two colour pickers, whose change handlers paint
 * either the document background or the selected text. A third button inserts a checked image file
 * as an inline element in a new paragraph. Every selection change queues a deferred pass that
 * drops any resize adorner and attaches a new one to the first inline UI element the nested Helper
 * finds near the selection start. Callers save the content with SaveAsRtf and reopen it with
 * OpenRtf, passing the stored colour string back in.
 */
namespace Quabetro.Bulletin
{
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using Quabetro.Infrastructure;
    using Quabetro.Infrastructure.Localization;
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for QuabetroRichTextEditor.xaml.
    /// </summary>
    public partial class QuabetroRichTextEditor : IPartImportsSatisfiedNotification
    {
        [Import]
        private readonly ITranslationManager _translationManager;
        [Import]
        private readonly ILogger _logger;
        [Import]
        private readonly IModal _modal;
        /// <summary>
        /// Holds the adorner currently drawn on the selected image, or null;
        /// UpdateSelectionProperties removes and replaces it on every selection change, so at most
        /// one is attached at a time.
        /// </summary>
        private ResizingAdorner m_resizingAdorner;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuabetroRichTextEditor"/> class.
        /// </summary>
        public QuabetroRichTextEditor()
        {
            this.InitializeComponent();
            // Makes the control its own data context, so bindings inside it resolve against its
            // own properties.
            this.DataContext = this;

            // hook color picker changed events
            this.colorPicker.SelectedColorChanged += this.ColorPickerSelectedColorChanged;

            // The text colour is applied to whatever is selected when the picker changes; unlike
            // the background handler, nothing is stored in RtfBackground, since the colour becomes
            // formatting of the selected text.
            this.colorPickerText.SelectedColorChanged += (sender, e) =>
            {
                this.richTextBox.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(e.NewValue));
            };

            // The three services are resolved from the service locator here, so they are set as
            // soon as the control is constructed, whether or not MEF composes it.
            this._translationManager = ServiceLocator.Current.GetInstance<ITranslationManager>();
            this._logger = ServiceLocator.Current.GetInstance<ILogger>();
            this._modal = ServiceLocator.Current.GetInstance<IModal>();
        }

        /// <summary>
        /// Gets or sets the background color of RTF.
        /// </summary>
        /// <value>The background color of the RTF.</value>
        public string RtfBackground { get; set; }

        /// <summary>
        /// Called when Imports required by an Export are satisfied.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Sets the preview command.
        /// </summary>
        /// <param name="command">The command.</param>
        public void SetPreviewCommand(ICommand command)
        {
            // The preview button has no click handler of its own; the command passed in decides
            // what Preview does, and its CanExecute governs whether the button is enabled.
            this.btnPreview.Command = command;
        }

        /// <summary>
        /// Saves as RTF.
        /// </summary>
        /// <param name="path">The path.</param>
        public void SaveAsRtf(string path)
        {
            // File.Create truncates an existing file, so saving to the same path replaces the
            // previous content. Only the content range is written; the page colour is held in
            // RtfBackground, and the caller stores it and passes it back to OpenRtf.
            using (var fs = File.Create(path))
            {
                var range = new TextRange(this.richTextBox.Document.ContentStart, this.richTextBox.Document.ContentEnd);
                range.Save(fs, DataFormats.Rtf);
            }
        }

        /// <summary>
        /// Opens the RTF.
        /// </summary>
        /// <param name="pathToRtf">The path to RTF.</param>
        /// <param name="backgroundColor">Color of the background.</param>
        public void OpenRtf(string pathToRtf, string backgroundColor)
        {
            // One range spanning the whole document is reused by both loads below, so each load
            // replaces all current content rather than inserting at the caret.
            var range = new TextRange(this.richTextBox.Document.ContentStart, this.richTextBox.Document.ContentEnd);
            var fileError = false;
            // The first load acts as a probe: any exception, such as a missing file or content
            // that is not valid RTF, is swallowed, a translated error box is shown, and the method
            // returns with RtfBackground unchanged.
            try
            {
                using (var fs = new FileStream(pathToRtf, FileMode.Open))
                {
                    range.Load(fs, DataFormats.Rtf);
                }
            }
            catch
            {
                fileError = true;
            }

            if (fileError)
            {
                var header = this._translationManager.TranslateString("Bulletin_OpenRtf_Failure_Title");

                MessageBox.Show(this._translationManager.TranslateString("Bulletin_OpenRtf_Failure_Message"), header, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The colour string is stored before the second load and parsed below, so it must be a
            // form ColorConverter accepts, such as a name like White or the #AARRGGBB text
            // produced by Color.ToString.
            this.RtfBackground = backgroundColor;

            // must open twice in order to work with img. for some reason can't set background first, then open...
            using (var fs = new FileStream(pathToRtf, FileMode.Open))
            {
                range.Load(fs, DataFormats.Rtf);
            }

            // An empty or null colour string gives a transparent page instead of a parse attempt.
            // Example: picking pure red stores #FFFF0000, which converts back to the same red
            // SolidColorBrush here.
            if (!string.IsNullOrEmpty(this.RtfBackground))
            {
                this.richTextBox.Document.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(this.RtfBackground));
            }
            else
            {
                this.richTextBox.Document.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Lets the user pick one bmp, jpg or gif file, tests it with the shared image check, and
        /// inserts it as an inline image in a fresh paragraph at the selection start.
        /// </summary>
        private void AddImage(object sender, RoutedEventArgs e)
        {
            var fd = new OpenFileDialog
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                Multiselect = false,
                CheckFileExists = true,
                CheckPathExists = true,
                Title = this._translationManager.TranslateString("Bulletin_ChooseImageTitle"),
                Filter = string.Format("Images (*.bmp, *.jpg, *.gif)|*.bmp;*.jpg;*.gif")
            };

            // ShowDialog returns a nullable bool; both false and null count as no choice, and
            // nothing is inserted.
            if (fd.ShowDialog() != true)
            {
                return;
            }

            // The picked file is tested with IsFileAnImage against these three formats; when the
            // test fails the user gets a translated alert and the document is left untouched.
            var okFormats = new[] { ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Jpeg };

            if(!Shared.Utility.IsFileAnImage(fd.FileName, okFormats))
            {
                this._modal.Alert(this._translationManager.TranslateString("Bulletin_FileIsNotAnAllowedImage"));

                return;
            }

            // Splitting at the selection start puts the image on its own new paragraph; Paragraph
            // is null when the returned position is not inside one, and the image is then not
            // inserted.
            var paragraph = this.richTextBox.Selection.Start.InsertParagraphBreak().Paragraph;

            var bitmap = new System.Windows.Media.Imaging.BitmapImage();
            // BitmapImage.UriSource must be in a BeginInit/EndInit block.
            bitmap.BeginInit();
            // The bitmap is read from the picked file path through a file URI.
            bitmap.UriSource = new Uri(fd.FileName);
            // Read whole at EndInit, so the picked file is not kept open while the editor lives.
            bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            bitmap.EndInit();

            if (paragraph != null)
            {
                // Adding a UIElement to an inline collection wraps it in an InlineUIContainer,
                // which is the element type the Helper searches for when attaching the resize
                // adorner.
                paragraph.Inlines.Add(new Image { Source = bitmap });
            }
        }

        #region RichTextBox Events
        private void RichTextBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            // UpdateSelectionProperties runs later at Background priority rather than inside the
            // event, so the adorner work happens after the selection change and higher-priority
            // input and layout work have been processed.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Windows.Threading.DispatcherOperationCallback(this.UpdateSelectionProperties), null);
        }
        #endregion

        #region event handling

        /// <summary>
        /// Rebuilds the resize handle for the current selection: the old adorner is taken off the
        /// layer and dropped, then a new one is created for the element the Helper finds, if any.
        /// The return value is always null.
        /// </summary>
        private object UpdateSelectionProperties(object arg)
        {
            var position = this.richTextBox.Selection.Start;

            var aLayer = AdornerLayer.GetAdornerLayer(this.richTextBox);

            // The old adorner is only removed when both a layer and an adorner exist; clearing the
            // field means a selection without an image leaves no handle behind.
            if (aLayer != null && this.m_resizingAdorner != null)
            {
                aLayer.Remove(this.m_resizingAdorner);

                this.m_resizingAdorner.Visibility = Visibility.Hidden;
                this.m_resizingAdorner = null;
            }

            UIElement selectedElement = null;
            // The search covers the paragraph holding the selection start, or the sibling inlines
            // of the inline holding it, and yields the first container found there.
            InlineUIContainer cont = QuabetroRichTextEditor.Helper.GetInlineUIContainer(position);
            if (cont != null && cont.Child != null)
            {
                selectedElement = cont.Child;
            }

            if (selectedElement != null)
            {
                this.m_resizingAdorner = new ResizingAdorner(selectedElement);
                aLayer.Add(this.m_resizingAdorner);
            }

            return null;
        }
        #endregion

        #region behind the scenes color picker stuff

        /// <summary>
        /// Paints the page and records the new colour as its #AARRGGBB string, the same form
        /// OpenRtf parses back when a bulletin is reopened.
        /// </summary>
        private void ColorPickerSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            this.richTextBox.Document.Background = new SolidColorBrush(e.NewValue);
            this.RtfBackground = e.NewValue.ToString();
        }

        private void OpenBackgroundColorPicker(object sender, RoutedEventArgs e)
        {
            // Opening the popup from code lets a plain toolbar button show the picker; the chosen
            // colour is then handled by the SelectedColorChanged subscriptions made in the
            // constructor.
            this.colorPicker.IsOpen = true;
        }

        private void OpenTextColorPicker(object sender, RoutedEventArgs e)
        {
            this.colorPickerText.IsOpen = true;
        }

        #endregion

        /// <summary>
        /// Clears the RTF.
        /// </summary>
        public void ClearRtf()
        {
            // Removes all blocks and resets the page to white, keeping RtfBackground in step with
            // the brush so the stored colour matches what is shown.
            this.richTextBox.Document.Blocks.Clear();
            this.richTextBox.Document.Background = Brushes.White;
            this.RtfBackground = "White";
        }

        private void richTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {

        }

        /// <summary>
        /// Helper class.
        /// </summary>
        private class Helper
        {
            /// <summary>
            /// Handles MouseLeave event on the table.
            /// </summary>
            public static void table_MouseLeave(object sender, MouseEventArgs e)
            {
            }

            /// <summary>
            /// Handles MouseEnter event on the table cell.
            /// </summary>
            public static void cell_MouseEnter(object sender, MouseEventArgs e)
            {
                // Senders that are not a TableCell leave the cursor unchanged.
                var cell = sender as TableCell;

                // MouseEnter is fired even when mouse is over TextRange inside table cell,
                // but IsMouseDirectlyOver property if true only if mouse is over TableCell, but not over TextRange.
                if (cell != null && cell.IsMouseDirectlyOver)
                {
                    cell.Cursor = Cursors.SizeWE;
                }
            }

            /// <summary>
            /// Checks if the position has an ancestor of a given type.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <param name="ancestorType">
            /// Element type for which to check.
            /// </param>
            /// <returns>
            /// True if object at cursor is within an element of the specified type.
            /// </returns>
            internal static bool HasAncestor(TextPointer position, Type ancestorType)
            {
                return GetAncestor(position, ancestorType) != null;
            }

            /// <summary>
            /// Gets the first ancestor of a given type.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <param name="ancestorType">
            /// Element type to check for.
            /// </param>
            /// <returns>
            /// The first ancestor of the specified Type or null if there is no ancestor of that type.
            /// </returns>
            internal static TextElement GetAncestor(TextPointer position, Type ancestorType)
            {
                // Walks up the Parent chain from the position's own parent and stops at the first
                // parent that is not a TextElement, such as the FlowDocument. IsAssignableFrom
                // lets a base type match, so asking for Block returns the enclosing Paragraph.
                for (var element = position.Parent as TextElement; element != null; element = element.Parent as TextElement)
                {
                    if (ancestorType.IsAssignableFrom(element.GetType()))
                    {
                        return element;
                    }
                }

                return null;
            }

            /// <summary>
            /// Gets the first ancestor of a given type.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <param name="ancestorType">
            /// Element type to check for.
            /// </param>
            /// <returns>
            /// The first ancestor of the specified Type or null if there is no ancestor of that type.
            /// </returns>
            internal static InlineUIContainer GetAncestorInline(TextPointer position, Type ancestorType)
            {
                // Two cases are handled: a position directly inside a Paragraph scans that
                // paragraph's inlines, and a position inside an inline that has a following
                // sibling scans that inline's sibling collection. In both cases Span children are
                // searched depth-first, the first InlineUIContainer wins, and null means none was
                // found.
                InlineUIContainer uicont = null;

                var para = position.Parent as Paragraph;
                var inline = position.Parent as Inline;

                if (para != null && para.Inlines != null)
                {
                    foreach (var item in para.Inlines)
                    {
                        // For inlines that are not a Span, such as Run, the as cast passes null to
                        // GetInlineUICont, which returns null, so the loop moves on to the next
                        // inline.
                        if (item is InlineUIContainer)
                        {
                            uicont = item as InlineUIContainer;
                        }
                        else
                        {
                            uicont = GetInlineUICont(item as Span);
                        }

                        if (uicont != null)
                        {
                            break;
                        }
                    }
                }
                else if (inline != null && inline.NextInline != null)
                {
                    uicont = GetInlineFromCollection(inline.SiblingInlines);
                }

                return uicont;
            }

            /// <summary>
            /// Scans a sibling collection in document order and returns the first
            /// InlineUIContainer, looking into Span children depth-first; null when none is found.
            /// </summary>
            private static InlineUIContainer GetInlineFromCollection(InlineCollection collection)
            {
                InlineUIContainer ret = null;
                foreach (var item in collection)
                {
                    ret = item as InlineUIContainer;

                    if (ret == null)
                    {
                        ret = GetInlineUICont(item as Span);
                    }

                    if (ret != null)
                    {
                        break;
                    }
                }

                return ret;
            }

            /// <summary>
            /// Depth-first search inside a Span: a direct InlineUIContainer child returns at once,
            /// nested Spans (Bold, Italic and Hyperlink derive from Span) are searched recursively,
            /// and a null parent yields null.
            /// </summary>
            private static InlineUIContainer GetInlineUICont(Span parent)
            {
                InlineUIContainer ret = null;
                if (parent != null)
                {
                    foreach (var item in parent.Inlines)
                    {
                        if (item is InlineUIContainer)
                        {
                            ret = (InlineUIContainer)item;
                            return ret;
                        }

                        ret = GetInlineUICont(item as Span);

                        if (ret != null)
                        {
                            break;
                        }
                    }
                }

                return ret;
            }

            /// <summary>
            /// Gets the first table ancestor of the cursor.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <returns>
            /// The first table ancestor if cursor is in a table or null.
            /// </returns>
            internal static Table GetTableAncestor(TextPointer position)
            {
                return GetAncestor(position, typeof(Table)) as Table;
            }

            /// <summary>
            /// Gets the first table row ancestor of the cursor.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <returns>
            /// The first table row ancestor if cursor is in a table or null.
            /// </returns>
            internal static TableRow GetTableRowAncestor(TextPointer position)
            {
                return GetAncestor(position, typeof(TableRow)) as TableRow;
            }

            /// <summary>
            /// Gets the first InlineUIContainer ancestor of the cursor.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <returns>
            /// The first InlineUIContainer ancestor if cursor is in a Image or null.
            /// </returns>
            internal static InlineUIContainer GetInlineUIContainer(TextPointer position)
            {
                return GetAncestorInline(position, typeof(InlineUIContainer));
            }

            /// <summary>
            /// Gets the first Image ancestor of the cursor.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <returns>
            /// The first InlineUIContainer ancestor if cursor is in a Image or null.
            /// </returns>
            internal static Image GetImageAncestor(TextPointer position)
            {
                // Only an Image child is returned; a container holding any other UI element gives
                // null.
                InlineUIContainer uicont = GetInlineUIContainer(position);

                if (uicont != null)
                {
                    return uicont.Child as Image;
                }

                return null;
            }

            /// <summary>
            /// Gets the first table cell ancestor of the cursor.
            /// </summary>
            /// <param name="position">
            /// TextPosition for which to check.
            /// </param>
            /// <returns>
            /// The first table cell ancestor if cursor is in a table cell or null.
            /// </returns>
            internal static TableCell GetTableCellAncestor(TextPointer position)
            {
                return GetAncestor(position, typeof(TableCell)) as TableCell;
            }

            /// <summary>
            /// Gets the line number from the position.
            /// </summary>
            /// <param name="position">The position.</param>
            /// <returns>
            /// The line number.
            /// </returns>

            internal static int GetLineNumberFromSelection(TextPointer position)
            {
                if (position == null)
                {
                    return 0;
                }

                // Counts lines by stepping back one line start at a time; offset is the number of
                // lines actually moved, -1 while a previous line exists and 0 on the first line,
                // and a null result also ends the loop. Example: a caret on the third line moves
                // to line two (count 1), to line one (count 2), then cannot move (count 3), so
                // lines are numbered from 1.
                int lineCount = 0;
                int offset;
                do
                {
                    position = position.GetLineStartPosition(-1, out offset);
                    lineCount++;
                }
                while (position != null && offset != 0);

                return lineCount;
            }

            /// <summary>
            /// Gets the column number from the position.
            /// </summary>
            /// <param name="position">The position.</param>
            /// <returns>
            /// The columm number.
            /// </returns>
            internal static int GetColumnNumberFromSelection(TextPointer position)
            {
                if (position == null)
                {
                    return 0;
                }

                // lineStart is the start of the caret's own line; the loop below steps back one
                // insertion position at a time and stops once it reaches or passes that point.
                int lineOffset;
                var lineStart = position.GetLineStartPosition(0, out lineOffset);
                int columnNumber = 0;

                // Example: with the caret two insertion positions into the line, the first pass
                // counts 1 and lands one position in, the second counts 2 and lands on lineStart,
                // where the comparison fails and 2 is returned.
                do
                {
                    columnNumber++;
                    position = position.GetNextInsertionPosition(LogicalDirection.Backward);
                }
                while (position != null && position.CompareTo(lineStart) > 0);

                return columnNumber;
            }
        }
    }
}
