/*
 * Event arguments that carry one AccountInfo, set after the object is created.
 */
using System;

public class AccountChangedEventArgs : EventArgs
{
  public AccountInfo Account
  { get; set; }
}
