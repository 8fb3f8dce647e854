/*
 * Delegate for synchronous transform events carrying TransformEventArgs.
 */
namespace System.Data.CData.MongoDB;

using global::EvdeFen.Sql;

public delegate void SyncTransformEventHandler(object sender, TransformEventArgs e);
