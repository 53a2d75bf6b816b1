/*
 * Restricts a TextBox to digits in two stages: while typing, KeyDown marks non-digit keys as
 * handled so they never reach the box, and on losing focus the text is cut down to its numeric
 * characters if it changed since focus was gained. A Shift flag kept across KeyDown and KeyUp
 * blocks digit keys pressed while Shift is held. Handlers are added in OnAttached and removed in
 * OnDetaching.
 */
#region

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

#endregion

namespace Quabetro.Scheduler
{
    public class NumbersOnlyBehavior : Behavior<TextBox>
    {
        private bool _shiftKey;
        /// <summary>
        /// Snapshot of the text taken on GotFocus and compared on LostFocus.
        /// </summary>
        private string Text { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += KeyDown;
            AssociatedObject.KeyUp += KeyUp;
            AssociatedObject.GotFocus += GotFocus;
            AssociatedObject.LostFocus += LostFocus;
        }

        private void KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                _shiftKey = false;
            }
        }

        private void KeyDown(object sender, KeyEventArgs e)
        {
            // Let the user navigate away if they want to!
            if (e.Key == Key.Tab ||
                e.Key == Key.Return)
            {
                return;
            }

            // The Shift press itself is not marked handled; it only sets the flag that
            // IsNumericKey checks.
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                _shiftKey = true;
                return;
            }

            // Every other key that fails IsNumericKey is swallowed, editing and arrow keys
            // included.
            if (!IsNumericKey(e.Key))
            {
                e.Handled = true;
            }
        }

        private void GotFocus(object sender, RoutedEventArgs e)
        {
            Text = AssociatedObject.Text;
        }

        private void LostFocus(object sender, RoutedEventArgs e)
        {
            // Unchanged text is left as it is, even if it holds non-digits.
            if (AssociatedObject.Text == Text)
            {
                return;
            }

            // Keeps only characters for which char.IsNumber is true, e.g. "12a3" becomes "123".
            var newText = AssociatedObject.Text.Where(c => char.IsNumber(c))
                                          .Aggregate(
                                              string.Empty, (current, c) => current + c.ToString());

            // Text with no digits at all, e.g. "abc", becomes "0".
            if (string.IsNullOrWhiteSpace(newText))
            {
                newText = "0";
            }

            AssociatedObject.Text = newText;
        }

        public bool IsNumericKey(Key key)
        {
            if (_shiftKey)
            {
                return false;
            }

            // Causes numbers on num pad to be entered
            var keyName = key.ToString().Replace("NumPad", "D");
            // Example: Key.D7 gives "D7" and passes; Key.NumPad4 gives "D4" and passes; Key.Delete
            // gives "Delete" and fails on 'e'; Key.D fails the length test.
            return keyName[0] == 'D' && keyName.Length > 1 && char.IsNumber(keyName[1]);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyUp -= KeyUp;
            AssociatedObject.KeyDown -= KeyDown;
            AssociatedObject.LostFocus -= LostFocus;
            AssociatedObject.GotFocus -= GotFocus;
        }
    }
}
