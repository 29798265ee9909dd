/*
 * Copies public property values from one object to another by reflection, matching properties by
 * name and exact type.
 */
namespace SolsaTo
{
    public class PropertyCopier<SrcObj, DestObj> where SrcObj : class where DestObj : class
    {
        public static void Copy(SrcObj mySrcObj, DestObj myDestObj)
        {
            // Properties come from the runtime types rather than the generic parameters, so a
            // derived object's extra properties also take part.
            System.Reflection.PropertyInfo[] sourceObjProperties = mySrcObj.GetType().GetProperties();
            System.Reflection.PropertyInfo[] destinationObjProperties = myDestObj.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo sourceProperty in sourceObjProperties)
            {
                foreach (System.Reflection.PropertyInfo destinationProperty in destinationObjProperties)
                {
                    if (sourceProperty.Name == destinationProperty.Name && sourceProperty.PropertyType == destinationProperty.PropertyType)
                    {
                        destinationProperty.SetValue(myDestObj, sourceProperty.GetValue(mySrcObj));
                        // Only the first matching destination property is set. A match without a
                        // setter makes SetValue throw, and any properties copied before it stay
                        // set.
                        break;
                    }
                }
            }
        }
    }
}
