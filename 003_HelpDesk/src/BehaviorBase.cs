/*
 * Base behavior that keeps a reference to the element it is attached to and copies that element's
 * binding context into itself, both at attach time and whenever it changes, so bindings on the
 * behavior resolve against the element's data.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace HelpDesk
{
	public class BehaviorBase<T> : Behavior<T> where T : BindableObject
	{
		public T AssociatedObject { get; private set; }

		protected override void OnAttachedTo (T bindable)
		{
			base.OnAttachedTo (bindable);
			AssociatedObject = bindable;

			if (bindable.BindingContext != null) {
				BindingContext = bindable.BindingContext;
			}

			bindable.BindingContextChanged += OnBindingContextChanged;
		}

		protected override void OnDetachingFrom (T bindable)
		{
			base.OnDetachingFrom (bindable);
			// Unsubscribing and clearing the reference stops a detached element from driving this
			// behavior.
			bindable.BindingContextChanged -= OnBindingContextChanged;
			AssociatedObject = null;
		}

		void OnBindingContextChanged (object sender, EventArgs e)
		{
			OnBindingContextChanged ();
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			BindingContext = AssociatedObject.BindingContext;
		}
	}
}
