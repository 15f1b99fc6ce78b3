/// <summary>
/// Dialog splitter styles: None 0, Solid 1 and SemiTransparent 2.
/// </summary>
public enum DialogSplitterType
    {
    None            = 0,
    Solid           = 1,
    SemiTransparent = 2
    }
