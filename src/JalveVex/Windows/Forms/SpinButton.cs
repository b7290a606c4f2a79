/*
 * Draws a small up/down spin control whose client area is split into an upper and a lower half.
 * Mouse handlers set the State property, and its setter repaints the control and raises UpButton
 * or DownButton when a half becomes pushed. While a half is held with the mouse captured, a timer
 * repeats that event at intervals that shrink on every tick. Painting goes first to the parent
 * FlyGrid's stylist, and falls back to themed, Vista-style or classic scroll buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Themes;

namespace JalveVex.Windows.Forms {
	[ToolboxItem (false)]
	internal sealed class SpinButton : Control {
		#region Constructor
		public SpinButton () {
			SetStyle (ControlStyles.Selectable, true);
		}
		#endregion Constructor

		#region Get rects
		private Rectangle GetUpRect () {
			Rectangle rect = ClientRectangle;
			int half = rect.Height / 2;

			return new Rectangle (rect.X, rect.Y, rect.Width, half);
		}

		/// <summary>
		/// With an odd height the down half starts one row lower. For a height of 21 the up half
		/// covers rows 0–9 and the down half covers rows 11–20. Row 10 belongs to neither half, and
		/// OnPaint fills it with a line.
		/// </summary>
		private Rectangle GetDownRect () {
			Rectangle rect = ClientRectangle;
			int half = rect.Height / 2;
			if ((rect.Height % 2) > 0)
				half++;

			return new Rectangle (rect.X, rect.Y + half, rect.Width, rect.Height - half);
		}
		#endregion Get rects

		#region State machine
		/// <summary>
		/// The values are bit flags, but every assignment in this class uses a single value, so
		/// hovered and pushed never combine.
		/// </summary>
		private enum SpinButtonState {
			None = 0,
			UpPushed = 0x1,
			DownPushed = 0x2,
			UpHovered = 0x4,
			DownHovered = 0x8,
		}

		private SpinButtonState state = SpinButtonState.None;
		private SpinButtonState State {
			get { return state; }
			// Assigning the current state again does nothing, so the button event fires only once,
			// when a half first becomes pushed. The timer produces any repeats after that.
			set {
				if (value == state)
					return;

				state = value;

				Invalidate ();

				if ((state & SpinButtonState.UpPushed) != 0)
					OnUpButton ();
				else if ((state & SpinButtonState.DownPushed) != 0)
					OnDownButton ();
			}
		}
		#endregion State machine

		#region Event handlers
		protected override void OnMouseMove (MouseEventArgs e) {
			if (Capture) {
				var point = new Point (e.X, e.Y);
				if (GetUpRect ().Contains (point)) {
					// The timer restarts only when the pushed half changes. Restarting it while
					// the mouse stays in the same half would reset the interval back to 500 ms.
					if (state != SpinButtonState.UpPushed) {
						State = SpinButtonState.UpPushed;
						Invalidate ();
						StartTimer ();
					}
				} else if (GetDownRect ().Contains (point)) {
					if (state != SpinButtonState.DownPushed) {
						State = SpinButtonState.DownPushed;
						Invalidate ();
						StartTimer ();
					}
				} else {
					// Dragging out of both halves while captured releases the push and stops the
					// repeats. Dragging back into a half pushes it again and fires its event.
					if (State != SpinButtonState.None) {
						State = SpinButtonState.None;
						Invalidate ();
					}
					StopTimer ();
				}
			} else if (e.Button == MouseButtons.None) {
				var point = new Point (e.X, e.Y);
				if (GetUpRect ().Contains (point))
					State = SpinButtonState.UpHovered;
				else if (GetDownRect ().Contains (point))
					State = SpinButtonState.DownHovered;
				else
					State = SpinButtonState.None;
			}

			base.OnMouseMove (e);
		}

		protected override void OnMouseUp (MouseEventArgs e) {
			if ((e.Button == MouseButtons.Left) && (State != SpinButtonState.None)) {
				// EndButtonPress writes the state field directly instead of using State, so
				// releasing the button never raises an event.
				EndButtonPress ();
			}
			this.Capture = false;

			base.OnMouseUp (e);
		}

		protected override void OnMouseDown (MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				var point = new Point (e.X, e.Y);
				if (GetUpRect ().Contains (point)) {
					State = SpinButtonState.UpPushed;
					this.Capture = true;
					StartTimer ();
				} else if (GetDownRect ().Contains (point)) {
					State = SpinButtonState.DownPushed;
					this.Capture = true;
					StartTimer ();
				} else {
					State = SpinButtonState.None;
					this.Capture = false;
				}
			}

			base.OnMouseDown (e);
		}

		protected override void OnMouseLeave (EventArgs e) {
			State = SpinButtonState.None;
			base.OnMouseLeave (e);
		}

		protected override void OnPaint (PaintEventArgs e) {
			var column = Parent as FlyGrid;
			if ((column != null) && (column.Stylist != null)) {
				var stylist = column.Stylist;

				int flags = 0;
				if (this.State == SpinButtonState.DownHovered)
					flags = (state == SpinButtonState.DownPushed) ? (int) PartFlags.SpinButtonDnPressed : (int) PartFlags.SpinButtonDnHot;
				else if (State == SpinButtonState.UpHovered)
					flags = (state == SpinButtonState.UpPushed) ? (int) PartFlags.SpinButtonUpPressed : (int) PartFlags.SpinButtonUpHot;

				// If the stylist reports that it can draw this part, it paints the whole control
				// and the built-in drawing is skipped.
				var info = new StylistDrawInfo (column, e.Graphics, ClientRectangle, (RightToLeft == RightToLeft.Yes), Parts.SpinButton, flags);
				if (stylist.SupportsDrawing (info)) {
					stylist.Draw (info);
					return;
				}
			}

			var upRect = GetUpRect ();
			var downRect = GetDownRect ();

			// Up, thumbed
			if (UxTheme.AppThemed) {
				DrawManager.DrawSpinButtonThemed (e.Graphics, Handle,
						upRect, true,
						state == SpinButtonState.UpPushed,
						state == SpinButtonState.UpHovered);

				DrawManager.DrawSpinButtonThemed (e.Graphics, Handle,
						downRect, false,
						state == SpinButtonState.DownPushed,
						state == SpinButtonState.DownHovered);
				return;

			} else if (column.Style == GridStyle.Vista) {
				ColumnState upState = (state == SpinButtonState.UpPushed) ?
					ColumnState.Pushed : (state == SpinButtonState.UpHovered) ?
					ColumnState.Hovered : ColumnState.Normal;
				DrawManager.PaintVistaButton (e.Graphics, upRect, upState,
					BackColor, SystemColors.ControlDark, 2, false);
				DrawManager.DrawUpArrow (e.Graphics, upRect, SystemColors.ControlDark);

			} else {
				ControlPaint.DrawScrollButton (e.Graphics, upRect, ScrollButton.Up,
									(state == SpinButtonState.UpPushed) ? ButtonState.Pushed : ButtonState.Normal);
			}

			// Paints the gap row left between the halves when the height is odd; see GetDownRect.
			if ((ClientRectangle.Height % 2) > 0)
				e.Graphics.DrawLine (SystemPens.Control, downRect.X, downRect.Y - 1, downRect.Right, downRect.Y - 1);

			// Down, thumbed
			if (column.Style == GridStyle.Vista) {
				ColumnState downState = (state == SpinButtonState.DownPushed) ?
					ColumnState.Pushed : (state == SpinButtonState.DownHovered) ?
					ColumnState.Hovered : ColumnState.Normal;
				DrawManager.PaintVistaButton (e.Graphics, downRect, downState,
					BackColor, SystemColors.ControlDark, 2, false);
				DrawManager.DrawDownArrow (e.Graphics, downRect, SystemColors.ControlDark);

			} else {
				ControlPaint.DrawScrollButton (e.Graphics, downRect, ScrollButton.Down,
									(state == SpinButtonState.DownPushed) ? ButtonState.Pushed : ButtonState.Normal);
			}
		}
		#endregion Paint

		#region Button events
		internal event EventHandler DownButton;
		private void OnDownButton () {
			if (DownButton != null)
				DownButton (this, EventArgs.Empty);
		}

		internal event EventHandler UpButton;
		private void OnUpButton () {
			if (UpButton != null)
				UpButton (this, EventArgs.Empty);
		}
		#endregion Button events

		#region Timer implementation
		/// <summary> Timer value in milliseconds</summary>
		private int timerInterval = 500;

		private Timer timer;

		/// <summary>
		/// If capture was lost without a mouse-up, the press is ended here rather than repeating
		/// forever.
		/// </summary>
		private void OnTimer (object source, EventArgs args) {
			if (!Capture) {
				EndButtonPress ();
				return;
			}

			if (state == SpinButtonState.DownPushed)
				OnDownButton ();
			else if (state == SpinButtonState.UpPushed)
				OnUpButton ();

			// Each tick shortens the interval to 70% with integer division: 500, 350, 245, 171,
			// 119, 83, and so on. It never goes below 1 ms.
			timerInterval *= 7;
			timerInterval /= 10;
			if (timerInterval < 1)
				timerInterval = 1;

			timer.Interval = timerInterval;
		}

		private void EndButtonPress () {
			state = SpinButtonState.None;
			StopTimer ();
			Invalidate ();
		}

		/// <summary>
		/// Every new press starts again from the 500 ms delay. A timer is created only if StopTimer
		/// has disposed the previous one.
		/// </summary>
		private void StartTimer () {
			if (timer == null) {
				timer = new Timer ();
				timer.Tick += OnTimer;
			}
			timerInterval = 500;
			timer.Interval = timerInterval;
			timer.Start ();
		}

		/// <summary>
		/// The timer is disposed rather than just stopped, so the next StartTimer builds a new one
		/// and hooks OnTimer to it again.
		/// </summary>
		private void StopTimer () {
			if (timer != null) {
				timer.Stop ();
				timer.Dispose ();
				timer = null;
			}
		}
		#endregion Timer implementation
	}
}
