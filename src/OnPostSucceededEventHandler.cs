using System;

/// <summary>
/// Raised by FacebookIntegration when a shared post succeeds.
/// </summary>
public delegate void OnPostSucceededEventHandler(object sender, EventArgs e);
