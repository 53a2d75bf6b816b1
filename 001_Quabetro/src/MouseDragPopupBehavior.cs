/*
 * Lets the user drag a Popup by changing its offsets while the left button is held. A press
 * records the pointer position in screen coordinates and captures the mouse on the popup's child,
 * so move events keep arriving even when the pointer leaves it. Each move shifts HorizontalOffset
 * and VerticalOffset by the distance since the last event. Release ends the drag and frees the
 * capture.
 */
#region

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

#endregion

namespace Quabetro
{
  public class MouseDragPopupBehavior: Behavior<Popup>
  {
    bool _mouseDown;

    Point _oldMousePosition;

    protected override void OnAttached()
    {
      AssociatedObject.MouseLeftButtonDown += ( s, e ) =>
                                              {
                                                _mouseDown = true;
                                                // Screen coordinates are used because the popup
                                                // moves under the pointer, so positions relative to
                                                // it would shift with every offset change.
                                                _oldMousePosition = AssociatedObject.PointToScreen(e.GetPosition(AssociatedObject));
                                                // Requires the popup to have a Child when it is
                                                // pressed.
                                                AssociatedObject.Child.CaptureMouse();
                                              };

      AssociatedObject.MouseMove += ( s, e ) =>
                                    {
                                      if (!_mouseDown)
                                      {
                                        return;
                                      }
                                      var newMousePosition = AssociatedObject.PointToScreen(e.GetPosition(AssociatedObject));
                                      // For example, old (100,100) and new (105,98) give diff
                                      // (5,-2), so the popup moves 5 right and 2 up, and the new
                                      // point becomes the base for the next move. The offsets are
                                      // device-independent, so the screen-pixel diff is converted
                                      // first (at 150% scaling, 6 pixels move the popup 4 units).
                                      var diff = PresentationSource.FromVisual(AssociatedObject).CompositionTarget.TransformFromDevice.Transform(newMousePosition - _oldMousePosition);
                                      _oldMousePosition = newMousePosition;
                                      AssociatedObject.HorizontalOffset += diff.X;
                                      AssociatedObject.VerticalOffset += diff.Y;
                                    };

      AssociatedObject.MouseLeftButtonUp += ( s, e ) =>
                                            {
                                              _mouseDown = false;
                                              AssociatedObject.Child.ReleaseMouseCapture();
                                            };
    }
  }
}
