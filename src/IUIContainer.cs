/*
 * A UI object that can add and remove child objects and subject objects by GameObject.
 */
using UnityEngine;

public interface IUIContainer : IUIObject {
    void AddChild( GameObject go );
    void RemoveChild( GameObject go );

    void AddSubject( GameObject go );
    void RemoveSubject( GameObject go );
}
