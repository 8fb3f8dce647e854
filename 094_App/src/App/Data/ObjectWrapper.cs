/*
 * Wraps any object as a container, and its view is a ContainerViewItem built around the wrapper
 * itself.
 */
namespace App.Data
{
    using System.Runtime.CompilerServices;

    internal sealed class ObjectWrapper : ContainerBase
    {
        public ObjectWrapper(object data) : base(null, data){}

        protected internal override ContainerView CreateView()
        {
            // Each call builds a new view rather than reusing an earlier one.
            ContainerView view = new ContainerViewItem(false, this);
            return view;
        }
    }
}
