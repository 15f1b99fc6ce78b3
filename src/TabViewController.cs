/*
 * Keeps one active panel and switches between panels: the old panel hides first, and the new one
 * shows once hiding completes. The callback runs after the new panel shows, or directly when there
 * is nothing to show.
 */
using System;

public class TabViewController
{
    private IViewController _currentPanel;
    
    /// <summary>
    /// Gets or sets the current panel.
    /// </summary>
    /// <value>The current panel.</value>
    public IViewController currentPanel
    {
        get
        {
            return _currentPanel;
        }
        set
        {
            SetCurrentPanel(value);
        }
    }
    
    public void SetCurrentPanel(IViewController panel, Action callback = null)
    {
        if (_currentPanel != panel)
        {
            if(_currentPanel != null)
            {
                _currentPanel.Hide(() => 
                {
                    if(panel != null)
                        panel.Show(callback);
                    else if(callback != null)
                        callback();
                });
                // This is set before hiding completes, so currentPanel already returns the new
                // panel during the transition.
                _currentPanel = panel;
            }
            else
            {
                _currentPanel = panel;
                if(panel != null) panel.Show(callback);
                else if(callback != null) callback();
            }
        }
        else
        {
            if(callback != null) 
                callback();
        }
    }
}
