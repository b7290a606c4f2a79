namespace JalveVex.Windows.Forms.Grids {
    /// <summary>Defines location of view splitter in grid.</summary>
    public struct SplitView {
        /// <summary>Creates a new instance of <see cref="SplitView"/> for a view splitter.</summary>
        /// <param name="direction">Relative position of grid view part to the splitter.</param>
        /// <param name="position">
        /// Amount of pixels the splitter upper/left bound is located from upper/left bound of the control.
        /// </param>
        public SplitView(Direction direction, int position) {
            // Struct constructors must assign every field before returning, so removing either
            // assignment fails to compile. Position is stored unchecked; negative values are
            // accepted.
            this.Position = position;
            // As a struct with public fields, setting Direction or Position on a copy leaves the
            // grid's stored value unchanged.
            this.Direction = direction;
        }
 
        /// <summary>Relative position of grid view part to the splitter.</summary>
        public Direction Direction;
        /// <summary>
        /// Amount of pixels the splitter upper/left bound is located from upper/left bound of the control.
        /// </summary>
        public int Position;
    }
}
