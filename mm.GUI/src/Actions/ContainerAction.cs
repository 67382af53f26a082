/*
 * Puts several actions behind one. It counts as enabled when any registered action is enabled, and
 * running it runs only the first enabled action in registration order. A change in any member's
 * enabled state is raised again as its own, so listeners recompute IsEnable.
 */
using System.Collections.Generic;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Utils;

namespace mm.GUI.Actions
{
    public class ContainerAction : BaseGUIAction
    {
        private List<BaseGUIAction> list = new List<BaseGUIAction>();

        public ContainerAction() : base("", "", "") { }

        public void Register(BaseGUIAction action)
        {
            list.Add(action);
            action.EnableChanged += new BoolHandler(action_EnableChanged);
        }

        void action_EnableChanged(bool fValue)
        {
            OnEnableChanged();
        }

        protected override bool IsEnable()
        {
            foreach (BaseGUIAction action in list)
                if (action.Enable) return true;
            return false;
        }

        /// <summary>
        /// With no action enabled, Do does nothing.
        /// </summary>
        public override void Do(object obj)
        {
            foreach (BaseGUIAction action in list)
            {
                if (action.Enable)
                {
                    action.Do(obj);
                    break;
                }
            }
        }
    }
}
