/*
 * Declares a view with a state and model, Initialize with a model, and Show or Hide with an
 * optional callback and animation.
 */
using System;

public interface IViewController
    {
    ViewState state { get; }
    ViewModel model { get; }
    void Initialize( ViewModel model , Action callback = null );
    void Show( Action callback = null , bool animate = true );
    void Hide( Action callback = null , bool animate = true );
    }
