/*
 * Parses the XML response of SharePoint batch calls into a BatchResult. It counts successful
 * deletes, adds and updates and collects a BatchError for each failed entry. For each failure it
 * looks up the entry's command kind from its ID prefix and the original Method XML from the batch
 * strings that were sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Syrilix.SharePoint.UI.Administration.Lists.Batch
{
    internal class BatchResultParser
    {
        #region Fields
        /// <summary>
        /// The batch request strings that were sent. They are searched to recover the Method
        /// element of a failed entry.
        /// </summary>
        private readonly List<string> _batchXmlList;
        private readonly XmlDocument _resultXml = new XmlDocument();
        #endregion

        #region Constructors
        public BatchResultParser(string resultXml, List<string> batchXmlList)
        {
            // Parses at construction, so malformed response XML throws from the constructor.
            _resultXml.LoadXml(resultXml);
            _batchXmlList = batchXmlList;
        }
        #endregion

        #region Internal Functions
        internal BatchResult GetBatchResultInformations(uint language)
        {
            return GetBatchResult(language);
        }

        #endregion

        #region Private Functions
        /// <summary>
        /// Walks every Result element once. A non-zero Code is a failure, and a zero Code is
        /// counted by its ID prefix.
        /// </summary>
        private BatchResult GetBatchResult(uint language)
        {
            BatchResult result = new BatchResult(language);
            if (_resultXml != null)
            {
                // Results with Code="0" are Deletes, Updates and Inserts
                // The others are errors
                XmlNodeList errors = _resultXml.SelectNodes("//Result");

                if (errors == null)
                {
                    return new BatchResult(language);
                }

                // Code "0" entries whose ID matches none of the three prefixes are not counted.
                foreach (XmlNode node in errors)
                {
                    if (node.Attributes["Code"].Value != "0")
                    {
                        // The check looks at the whole response text, not just this node. A
                        // failure is only recorded when some error element appears somewhere in
                        // the response.
                        if (_resultXml.InnerXml.Contains(Constants.BATCH_METHOD_ERROR_TAG))
                        {
                            result.IncreaseError(GetBatchErrorInformationFromNode(node));
                        }
                    }
                    else if (node.Attributes["ID"].Value.StartsWith(Constants.BATCH_METHOD_DELETE_TAG))
                    {
                        // Prefixes are tested in order delete, new, update, so the first matching
                        // prefix wins.
                        result.IncreaseDeleting();
                    }
                    else if (node.Attributes["ID"].Value.StartsWith(Constants.BATCH_METHOD_NEW_SETVAR_TAG))
                    {
                        result.IncreaseAdding();
                    }
                    else if (node.Attributes["ID"].Value.StartsWith(Constants.BATCH_METHOD_UPDATE_TAG))
                    {
                        result.IncreaseUpdating();
                    }
                }
            }
            return result;
        }

        private BatchError GetBatchErrorInformationFromNode(XmlNode node)
        {
            XmlNode errorMessageNode = node.ChildNodes.Cast<XmlNode>().FirstOrDefault(item => item.Name == Constants.BATCH_METHOD_ERROR_TAG);

            if (errorMessageNode == null)
            {
                // A failing Result with no error child gives an empty BatchError with no message,
                // command or XML.
                return new BatchError();
            }

            string methodId = node.Attributes["ID"].Value;

            return new BatchError
            {
                ErrorMessage = errorMessageNode.InnerText,
                Command = GetBatchCommand(methodId),
                BatchMethodXml = GetBatchXml(methodId)
            };
        }

        //Get the "Method" Xml part with the key given
        private XElement GetBatchXml(string methodId)
        {
            //Replace Root node so that LINQ can parse it as XML
            foreach (string bXml in _batchXmlList)
            {
                // Only the exact opening tag with OnError="Continue" is replaced, so other batch
                // headers are left unchanged.
                string preparedXml = bXml.Replace("<ows:Batch OnError=\"Continue\">", "<BdlcBatch>");
                preparedXml = preparedXml.Replace("</ows:Batch>", "</BdlcBatch>");

                XDocument xDocument = XDocument.Parse(preparedXml);

                // The first Method with a matching ID across all batch strings is returned. Every
                // Method must have an ID attribute, or a NullReferenceException is thrown.
                var method =
                    xDocument.Descendants("Method").FirstOrDefault(element => element.Attribute("ID").Value == methodId);

                if (method != null)
                {
                    return method;
                }
            }

            // Null when no batch string contains the ID.
            return null;
        }

        private static BatchCommand GetBatchCommand(string id)
        {
            if (id.StartsWith(Constants.BATCH_METHOD_NEW_SETVAR_TAG))
            {
                return BatchCommand.Add;
            }

            if (id.StartsWith(Constants.BATCH_METHOD_UPDATE_TAG))
            {
                return BatchCommand.Update;
            }

            // IDs matching no known prefix map to Unknown.
            return id.StartsWith(Constants.BATCH_METHOD_DELETE_TAG) ? BatchCommand.Delete : BatchCommand.Unknown;
        }
        #endregion
    }

}
