/*
 * Copies public property values between objects by reflection, pairing properties whose names
 * match ignoring case. FastAssign copies from its argument into the receiver and creates the
 * receiver when it is null. FastConvert copies from the receiver into its argument. Both then run
 * an optional callback so callers can adjust values after the copy.
 */
using System;
using System.Linq;

namespace DORVILIO.UTILS.ObjectHelper
{
    public static class ObjectExtension
    {
        public static T FastAssign<T, T1>(
            this T obj,
            T1 otherObj,
            Action<T, T1> assignAction = null)
            where T : new()
        {
            // obj is a by-value parameter, so a newly created T is visible only through the return
            // value. Callers passing null must use that returned object.
            if (obj == null)
            {
                obj = new T();
            }

            if (otherObj != null)
            {
                // Runtime types are read, so properties declared on derived types also take part.
                // A matching target property that is read-only, or has an incompatible type, makes
                // SetValue throw.
                var otherObjProps = otherObj.GetType().GetProperties();

                var currentProps = obj.GetType().GetProperties();

                foreach (var otherProp in otherObjProps)
                {
                    if (currentProps.Any(x => x.Name.Equals(otherProp.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        var currentProp = currentProps.First(x => x.Name.Equals(otherProp.Name, StringComparison.OrdinalIgnoreCase));

                        currentProp.SetValue(obj, otherProp.GetValue(otherObj));
                    }
                }
            }

            if (assignAction != null)
            {
                assignAction.Invoke(obj, otherObj);
            }

            return obj;
        }

        public static T1 FastConvert<T, T1>(this T obj, T1 otherObj, Action<T1, T> assignAction = null) where T : class
        {
            if (obj != null)
            {
                var objProps = obj.GetType().GetProperties();

                // otherObj must not be null whenever obj is not, because GetType is called on it
                // here.
                var currentProps = otherObj.GetType().GetProperties();

                foreach (var objProp in objProps)
                {
                    if (currentProps.Any(x => x.Name.Equals(objProp.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        var currentProp = currentProps.First(x => x.Name.Equals(objProp.Name, StringComparison.OrdinalIgnoreCase));

                        currentProp.SetValue(otherObj, objProp.GetValue(obj));
                    }
                }
            }

            // When obj is null nothing is copied, yet the callback still runs and receives null as
            // its second argument.
            if (assignAction != null)
            {
                assignAction.Invoke(otherObj, obj);
            }

            return otherObj;
        }
    }
}
