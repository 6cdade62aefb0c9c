/*
 * Undoable assignment to a named property through reflection. Execute records the current value
 * and then sets the new one, and undo writes the recorded value back. A following edit to the same
 * property of the same object merges into this action.
 */
using System.Reflection;

namespace Business.BusinessModel.Undo.Actions
{
    public class SetPropertyAction : AbstractAction
    {
        #region Constructors

        public SetPropertyAction(object parentObject, string propertyName, object value)
        {
            ParentObject = parentObject;
            // Looks up only properties declared on the object's runtime type itself, not inherited
            // ones.
            Property = parentObject.GetType().GetTypeInfo().GetDeclaredProperty(propertyName);
            Value = value;
        }

        #endregion

        #region Public Properties

        public object ParentObject { get; set; }

        public PropertyInfo Property { get; set; }

        public object Value { get; set; }

        public object OldValue { get; set; }


        #endregion 
        #region Overriden

        protected override void ExecuteCore()
        {
            // OldValue is captured at execute time, not at construction, so undo restores the
            // value that was there just before this action ran.
            OldValue = Property.GetValue(ParentObject, null);
            Property.SetValue(ParentObject, Value, null);
        }

        protected override void UnExecuteCore()
        {
            Property.SetValue(ParentObject, OldValue, null);
        }

        public override bool TryToMerge(IAction followingAction)
        {
            SetPropertyAction otherAction = followingAction as SetPropertyAction;
            if (otherAction != null)
            {
                // ParentObject is compared by reference, so separate objects never merge even if
                // they are equal.
                if (otherAction.ParentObject == this.ParentObject && otherAction.Property == this.Property)
                {
                    // Takes the later value and applies it at once while keeping the first
                    // OldValue. For example, 1 to 2 followed by 2 to 3 merges into Value 3 with
                    // OldValue 1, so one undo returns to 1.
                    this.Value = otherAction.Value;
                    this.Property.SetValue(ParentObject, Value, null);
                    return true;
                }
            }
            return false;
        }

        #endregion

    }
}
