using System;

/// <summary>
/// Raised by AdsIntegration when a shown interstitial closes.
/// </summary>
public delegate void AdCompletionEventHandler(object sender, EventArgs e);
