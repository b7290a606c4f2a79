/*
 * Finds the methods whose names appear on only one of two types. Compare runs Missing in both
 * directions, so getters holds the first type's unmatched methods and setters holds the second's.
 * Matching uses the name alone, so an overload counts as present when any method of that name
 * exists on the other type.
 */
namespace App.Resources
{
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



        /// <summary>
        /// The methods only the first type declares, by name, and those only the second does.
        /// </summary>
        internal static MethodAccessors Compare( MetadataType first, MetadataType second )
        {
            return new MethodAccessors( Missing( first, second ), Missing( second, first ) );
        }

        private static MethodEntity[] Missing( MetadataType from, MetadataType other )
        {
            System.Collections.ArrayList names = new System.Collections.ArrayList();
            foreach ( MethodEntity method in other.Methods() )
                names.Add( method.Name() );
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            foreach ( MethodEntity method in from.Methods() )
            {
                // ArrayList.Contains scans the list each time, so the cost grows with the product
                // of the two method counts.
                if ( !names.Contains( method.Name() ) )
                    result.Add( method );
            }
            return ( MethodEntity[] )result.ToArray( typeof( MethodEntity ) );
        }
    }
}
