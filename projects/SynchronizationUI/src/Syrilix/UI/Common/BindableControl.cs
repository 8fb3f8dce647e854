using System.Windows.Forms;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// A control that shows a model given after construction (the console creates views empty).
    /// </summary>
    public interface IBindableControl
    {
        void Bind(object source);

        /// <summary>Called once the view shows the control.</summary>
        void Activate();
    }

    /// <summary>
    /// A user control bound to a view model of type T: Bind stores the model and lets the control wire itself
    /// up in BindInternal; Activate is called once the view is shown.
    /// </summary>
    public class BindableControl<T> : UserControl, IBindableControl
    {
        public T Model { get; private set; }

        public void Bind(T model)
        {
            Model = model;
            BindInternal();
        }

        void IBindableControl.Bind(object source)
        {
            Bind((T)source);
        }

        public void Activate()
        {
            ActivateInternal();
        }

        protected virtual void BindInternal()
        {
        }

        protected virtual void ActivateInternal()
        {
        }
    }
}
