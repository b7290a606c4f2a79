namespace App.Resources
{
    /// <summary>
    /// Keeps the getter and setter arrays as passed; the parameterless constructor leaves both
    /// null.
    /// </summary>
    public class MethodAccessors
	{
        private MethodEntity[] getters;

        private MethodEntity[] setters;

        #region internal methods, properties and fields
        internal MethodAccessors( )
        {
        }

        internal MethodAccessors( MethodEntity[] getters, MethodEntity[] setters )
        {
            this.getters = getters;
            this.setters = setters;
        }

		#endregion


    }
}
