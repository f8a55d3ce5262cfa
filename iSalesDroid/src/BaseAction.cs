/*
 * Holds an action's drawable resource id and an optional disabled drawable id, which defaults to
 * -1, and leaves PerformAction to subclasses.
 */
namespace iSalesDroid
{
    public abstract class BaseAction : IAction
    {
        public int Drawable { get; private set; }
        public int DrawableDisabled { get; private set; }
        
        protected BaseAction(int drawable, int drawableDisabled = -1)
        {
            Drawable = drawable;
            DrawableDisabled = drawableDisabled;
        }
        
        public abstract void PerformAction();
    }
}
