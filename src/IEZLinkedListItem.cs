/*
 * Lets list items carry their own previous and next links, typed as T.
 */
using UnityEngine;

public interface IEZLinkedListItem<T>
{
	T prev{ get; set; }
	T next{ get; set; }
}
