/*
 * Tests a JSON connection by parsing content with a GGV handler. When no uri connection property
 * is set, sC only requires schema files ending in .rsd and skips the base test. YC runs Ys, parses
 * the metadata discovery uri, and then succeeds on the first candidate uri that parses. Yo parses
 * the metadata discovery uri and then the single uri. Each parse builds its own input through
 * CreateInput, so a uri overwritten for one parse never reaches another.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class TestConnectionOperation : ynn
    {
        public override void sC(OperationContext input)
        {
            // UsesSchemasOnly either returns a result or throws. The base test runs only when it
            // returns false.
            bool flag = !UsesSchemasOnly(input);
            if (flag)
            {
                base.sC(input);
            }
        }

        protected internal override void YC()
        {
            Ys();
            ParseMetadataDiscoveryUri();
            ParseAnyUri();
        }

        protected internal override void Yo()
        {
            ParseMetadataDiscoveryUri();
            ParseUri();
        }

        private void ParseUri()
        {
            NamedValues input = CreateInput();
            GGV type = new GGV();
            base.P.DX(type, input, null);
        }

        private void ParseAnyUri()
        {
            NamedValues input = CreateInput();
            // Candidates come from yMI.d using the uriseparator attribute and '*'. The first one
            // that parses ends the test. Only the first LO failure is kept for the message, and
            // exception types other than LO propagate at once.
            jjh<string> uris = yMI.d(base.P, input, input.po("uriseparator"), '*');
            GGV type = new GGV();

            LO firstError = null;
            QzT<string> uriEnumerator = uris.k();

            try
            {
                while (uriEnumerator.MoveNext())
                {
                    string current = uriEnumerator.get_Current();

                    try
                    {
                        input.sY("uri", current);
                        base.P.DX(type, input, null);
                        return;
                    }
                    catch (LO ex)
                    {
                        bool flag = firstError == null;
                        if (flag)
                        {
                            firstError = ex;
                        }
                    }
                }
            }
            finally
            {
                bool flag = uriEnumerator != null;
                if (flag)
                {
                    ((IDisposable)uriEnumerator).Dispose();
                }
            }

            // A failure message that quotes the first parsing error is used when a candidate
            // failed. Another message covers an empty candidate list.
            bool hasError = firstError != null;
            if (hasError)
            {
                ErrorRecord er = new ErrorRecord("Unable to parse any file at or directly contained by specified URI. First parsing error: " + yw.P(null, firstError));
                throw yw.cj(firstError, er);
            }

            throw yw.N(new ErrorRecord("Unable to parse any file at or directly contained by specified URI"));
        }

        private void ParseMetadataDiscoveryUri()
        {
            NamedValues input = CreateInput();
            // The uri attribute is always replaced with the metadatadiscoveryuri value before
            // parsing, and any LO is rewrapped with a message naming MetadataDiscoveryURI.
            input.sY("uri", input.po("metadatadiscoveryuri"));
            GGV type = new GGV();

            try
            {
                base.P.DX(type, input, null);
            }
            catch (LO ex)
            {
                throw yw.cj(ex, new ErrorRecord("Unable to parse content at specified MetadataDiscoveryURI"));
            }
        }

        private NamedValues CreateInput()
        {
            NamedValues input = base.P.Qr();
            TextUtil.HB(base.P.QQ(), input, false);
            GyI.N(base.P, input);
            // repeatelement is fixed to /json for every test parse, after the context and GyI.N
            // values are applied.
            input.sY("repeatelement", "/json");
            NamedValues result = input;
            return result;
        }

        protected internal override string Zh(ID connection)
        {
            string text = yMI.R(connection, null);
            string result = text;
            return result;
        }

        /// <summary>
        /// Used only when the uri connection property is absent. It collects schema entries whose
        /// mirorel:filename matches .rsd through TextUtil.Ew, using the jSI.v and jSI.bxs flags. It
        /// throws when none match and returns true otherwise. With a uri set, it returns false
        /// without enumerating.
        /// </summary>
        private bool UsesSchemasOnly(OperationContext input)
        {
            ID connection = (ID)input.pD("connection");
            bool flag = !TextUtil.jY(connection.GetConnectionProperty("uri"));
            if (!flag)
            {
                jSI schemaSource = new jSI(connection, null);
                jjh<NamedValues> schemaFiles = new jjh<NamedValues>();

                try
                {
                    QzT<NamedValues> fileEnumerator = schemaSource.k(jSI.v | jSI.bxs).k();

                    try
                    {
                        while (fileEnumerator.MoveNext())
                        {
                            NamedValues current = fileEnumerator.get_Current();

                            flag = TextUtil.Ew(current.po("mirorel:filename"), ".rsd", true);
                            if (flag)
                            {
                                schemaFiles.Add(current);
                            }
                        }
                    }
                    finally
                    {
                        flag = fileEnumerator != null;
                        if (flag)
                        {
                            ((IDisposable)fileEnumerator).Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while enumerating is passed through yw.P before leaving, so a
                    // bad schema source stops the test.
                    throw yw.P(ex);
                }

                flag = schemaFiles.Yn() == 0;
                if (flag)
                {
                    throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "URI or DataSource must be set if schemas are not available in " + connection.ox()));
                }

                return true;
            }

            return false;
        }
    }
}
