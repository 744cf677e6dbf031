/*
 * Base for view models: Set stores a changed value and raises PropertyChanged for the named
 * properties, or for every public readable property when none are named.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace CommonCS
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// プロパティの値がかわったときにINotifyPropertyChangedを実装してPropertyChangedイベントを呼び出す
		/// </summary>
		public void Set<T>(T value, ref T oldvalue, params string[] notifies)
		{
			// Default equality means an equal value leaves the field untouched and raises no
			// event.
			if (EqualityComparer<T>.Default.Equals(value, oldvalue))
				return;
			oldvalue = value;
			NotifyPropertiesChanged(notifies);
		}
		public void NotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}
		public void NotifyAll()
		{
			// Only properties with a public getter are announced.
			IEnumerable<string> names = from prop in GetType().GetProperties()
										where prop.GetGetMethod() != null
										select prop.Name;
			NotifyPropertiesChanged(names.ToArray());
		}
		public void NotifyPropertiesChanged(params string[] notifies)
		{
			if (PropertyChanged == null)
				return;
			// An empty list, as from Set without names, announces everything.
			if (notifies.Length == 0)
				NotifyAll();
			else
				foreach (string item in notifies)
					PropertyChanged(this, new PropertyChangedEventArgs(item));
		}
	}
}
