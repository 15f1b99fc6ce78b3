/*
 * Handler signature taking a sender and System.Collections.Specialized change event arguments.
 */
using System.Collections.Specialized;

namespace Newtonsoft.Json.ObservableSupport
{
	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
