/*
 * Wraps an Action delegate as a BaseAction, and PerformAction does nothing when the delegate is
 * null.
 */
using System;

namespace iSalesDroid
{
    public class DelegateAction : BaseAction
    {
        private readonly Action _action;
        public DelegateAction(Action action, int drawable) : base(drawable)
        {
            _action = action;
        }

        /// <summary>
        /// A call with two arguments binds to the first constructor, so this overload is only
        /// chosen when drawableDisabled is passed.
        /// </summary>
        public DelegateAction(Action action, int drawable, int drawableDisabled = -1) : base(drawable, drawableDisabled)
        {
            _action = action;
        }

        public override void PerformAction()
        {
            if (_action != null)
                _action();
        }
    }
}
