/*
 * Contract for an Exchange item identified by Id, whose named properties are read, written, saved
 * by field list or deleted.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Exchange
{
    public interface IExchangeItem
    {
        string Id { get; }
        IEnumerable<string> Properties { get; }
        void Save(IEnumerable<string> fields);
        void Delete();

        object GetValue(string propertyName);
        void SetValue(string propertyName, object value);

        event EventHandler BeforeSave;
    }
}
