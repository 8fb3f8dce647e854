/*
 * Delegate for close notifications, taking the sender and plain event arguments.
 */
namespace EvdeFen.Sql;

using System;

public delegate void CloseEventHandler(object sender, EventArgs e);
