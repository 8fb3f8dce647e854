/*
 * Turns a byte buffer of unknown format into parsed certificates and keys, and checks a
 * certificate against its chain, trust list, revocation lists, server name and allowed signature
 * algorithms. ParseInput may first load short input from a file, then tries PEM blocks, then PFX,
 * X509 and PKCS7 when PfxValidator.Xl accepts the data, then XML, PPK, JWK and two SSH public key
 * forms, and stops at the first that succeeds. Each success goes to the sink as a ParseResult, and
 * the format is reported as a code that GetFormatName maps to a name. VerifyChainCore combines
 * ChainBuilder, optional CRL checks in CheckRevocation (which uses DownloadBytes and
 * SplitCertificates) and IsAlgorithmAllowed into a status code and message. The methods shown use
 * no fields; results and messages travel back through one-element arrays supplied by the caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;

namespace App.Security.BlockCipher
{
    internal sealed partial class InputParser
    {
    /// <summary>
    /// fromFile and formatCode are optional out values: either may be null, and otherwise only
    /// element 0 is written. A PEM block with an unexpected body, or a failing ParseResult
    /// consumer, throws straight to the caller because the PEM branch has no try/catch. Only the
    /// later fallback attempts catch and log their failures. If nothing parses, the sink gets no
    /// result and formatCode keeps the 0 written at the start.
    /// </summary>
    public static void ParseInput(ParseSink sink, byte[] data, string password, ProgressLogger logger, bool[] fromFile, int[] formatCode)
    {
        // sink.K is called before any result is handed to sink.M.
        sink.K();
        // inlineData chooses between the two codes of each format pair. Inline data gives 7 for
        // PEM and file input gives 6; the same holds for 12/11, 3/2, 17/16, 15/14 and 19/18, while
        // both SSH public key attempts use 10 inline and 13 from a file.
        bool inlineData = true;
        if (fromFile != null)
        {
            fromFile[0] = false;
        }
        if (formatCode != null)
        {
            formatCode[0] = 0;
        }
        // Only buffers shorter than 1024 bytes are tried as a path. Larger input is always parsed
        // as it stands.
        if (data.Length < 1024)
        {
            string path = ByteTextHelper.Vk(data);
            // When the reader accepts the path, data is replaced by the result of uV(path). From
            // here on, data holds that content rather than the text of the path.
            if (new FileFormatReader(path).M())
            {
                if (logger != null)
                {
                    logger.h("Input data is in file format.\r\n");
                }
                data = uV(path);
                if (fromFile != null)
                {
                    fromFile[0] = true;
                }
                inlineData = false;
            }
        }
        // text is decoded once and reused by the PEM, XML, PPK, JWK and OpenSSH attempts. The
        // final SSH attempt and the ASN.1 attempts use the bytes in data instead.
        string text = ByteTextHelper.VU(data);
        ItemList xmlCertificates = new ItemList();
        ItemList xmlKeys = new ItemList();
        // These three lists are filled in step by the call below and read at the same index in the
        // loop. A block's tag, header table and body must therefore sit at matching positions.
        ItemList pemTags = new ItemList();
        ItemList pemHeaders = new ItemList();
        ItemList pemBodies = new ItemList();
        // Only a true return from a selects the PEM path. Otherwise control drops to the fallback
        // chain in the else branch.
        if (a(text, pemTags, pemHeaders, pemBodies))
        {
            if (logger != null)
            {
                logger.h("Parsed PEM input data successfully.\r\n");
            }
            // These two values remember the last certificate block and the last private-key block.
            // The pairing step after the loop uses them.
            X509CertificateData lastCertificate = null;
            KeyContainer privateKey = null;
            int index = 0;
            // Every block is handled in order, and any number of results can reach the sink. An
            // unknown tag is logged and skipped without stopping the loop.
            while (index < pemTags.I())
            {
                KeyContainer key = new KeyContainer();
                string tag = (string)pemTags.R(index);
                Hashtable headers = (Hashtable)pemHeaders.R(index);
                byte[] body = (byte[])pemBodies.R(index);
                if (logger != null)
                {
                    logger.h("current tag: " + tag + "\r\n");
                }
                // Tags are matched with exact, case-sensitive Equals. "certificate", for example,
                // falls through to the unknown-tag log.
                if (tag.Equals("PKCS7"))
                {
                    Pkcs7Data pkcs7 = new Pkcs7Data();
                    pkcs7.y(body);
                    if (formatCode != null)
                    {
                        formatCode[0] = inlineData ? 12 : 11;
                    }
                    ParseResult result = new ParseResult();
                    result.Q = pkcs7;
                    // For PKCS7 blocks, P carries the whole input buffer and not just this block's
                    // body.
                    result.P = data;
                    sink.M(result);
                }
                else
                {
                    if (tag.Equals("CERTIFICATE"))
                    {
                        X509CertificateData certificate = new X509CertificateData(body);
                        if (formatCode != null)
                        {
                            formatCode[0] = inlineData ? 7 : 6;
                        }
                        ParseResult certificateResult = new ParseResult();
                        certificateResult.x = certificate;
                        // For a certificate, P is built from the block body with the tag name and
                        // not from the whole input.
                        certificateResult.P = ByteTextHelper.h(body, "CERTIFICATE");
                        sink.M(certificateResult);
                        lastCertificate = certificate;
                    }
                    else if (tag.Equals("SSH2 ENCRYPTED PRIVATE KEY"))
                    {
                        // This tag passes the password to v, but it never sets privateKey. Such a
                        // block therefore cannot take part in the certificate/key pairing after
                        // the loop.
                        v(key, body, password);
                        if (formatCode != null)
                        {
                            formatCode[0] = inlineData ? 7 : 6;
                        }
                        ParseResult result = new ParseResult();
                        result.F = key;
                        result.P = ByteTextHelper.VC(uQ(key));
                        sink.M(result);
                    }
                    else if (tag.Equals("SSH2 PUBLIC KEY"))
                    {
                        aL(key, body);
                        if (formatCode != null)
                        {
                            formatCode[0] = inlineData ? 7 : 6;
                        }
                        ParseResult result = new ParseResult();
                        result.F = key;
                        result.P = ByteTextHelper.VC(uQ(key));
                        sink.M(result);
                    }
                    else if (tag.Equals("OPENSSH PRIVATE KEY"))
                    {
                        B(key, body, password);
                        if (formatCode != null)
                        {
                            formatCode[0] = inlineData ? 7 : 6;
                        }
                        ParseResult result = new ParseResult();
                        result.F = key;
                        result.P = ByteTextHelper.VC(uQ(key));
                        sink.M(result);
                    }
                    else if (tag.Equals("ENCRYPTED PRIVATE KEY") || tag.Equals("PRIVATE KEY"))
                    {
                        // Both PKCS#8 tags share this call. The fourth argument is true only for
                        // the encrypted form, and these keys do count as privateKey for pairing.
                        U(key, body, false, tag.Equals("ENCRYPTED PRIVATE KEY"), password);
                        if (formatCode != null)
                        {
                            formatCode[0] = inlineData ? 7 : 6;
                        }
                        ParseResult result = new ParseResult();
                        result.F = key;
                        result.P = ByteTextHelper.VC(uQ(key));
                        sink.M(result);
                        privateKey = key;
                    }
                    else if (tag.Equals("PUBLIC KEY"))
                    {
                        // Public keys are passed to aQ as text built from the body and the tag
                        // name, not as raw bytes.
                        aQ(key, ByteTextHelper.VU(ByteTextHelper.h(body, "PUBLIC KEY")));
                        if (formatCode != null)
                        {
                            formatCode[0] = inlineData ? 7 : 6;
                        }
                        ParseResult result = new ParseResult();
                        result.F = key;
                        result.P = ByteTextHelper.VC(uQ(key));
                        sink.M(result);
                    }
                    else
                    {
                        // Headers are read only for the tags in this else branch. When a block has
                        // no DEK-Info, cipherName and iv stay null and are passed to h as null.
                        string cipherName = null;
                        byte[] iv = null;
                        if (headers != null && HeaderLookup.K(headers, "DEK-Info") != null)
                        {
                            // The DEK-Info value must produce at least two fields. dekInfo[1] is
                            // read without a length check, so a value with only one field throws.
                            string[] dekInfo = ByteTextHelper.c((string)HeaderLookup.K(headers, "DEK-Info"), ",", true);
                            cipherName = dekInfo[0];
                            // iv is built with ByteTextHelper.n(8, ...) from the second DEK-Info
                            // field.
                            iv = ByteTextHelper.n(8, ByteTextHelper.Vl(dekInfo[1]));
                        }
                        if (tag.Equals("RSA PRIVATE KEY"))
                        {
                            // The body is replaced by the result of h before q reads it. q then
                            // receives 1, 2 or 3 for the RSA, DSA and EC private-key tags
                            // respectively.
                            body = h(body, password, cipherName, iv, false);
                            q(key, 1, body);
                            if (formatCode != null)
                            {
                                formatCode[0] = inlineData ? 7 : 6;
                            }
                            ParseResult result = new ParseResult();
                            result.F = key;
                            result.P = ByteTextHelper.VC(uQ(key));
                            sink.M(result);
                            privateKey = key;
                        }
                        else if (tag.Equals("DSA PRIVATE KEY"))
                        {
                            body = h(body, password, cipherName, iv, false);
                            q(key, 2, body);
                            if (formatCode != null)
                            {
                                formatCode[0] = inlineData ? 7 : 6;
                            }
                            ParseResult result = new ParseResult();
                            result.F = key;
                            result.P = ByteTextHelper.VC(uQ(key));
                            sink.M(result);
                            privateKey = key;
                        }
                        else if (tag.Equals("EC PRIVATE KEY"))
                        {
                            body = h(body, password, cipherName, iv, false);
                            q(key, 3, body);
                            if (formatCode != null)
                            {
                                formatCode[0] = inlineData ? 7 : 6;
                            }
                            ParseResult result = new ParseResult();
                            result.F = key;
                            result.P = ByteTextHelper.VC(uQ(key));
                            sink.M(result);
                            privateKey = key;
                        }
                        else if (tag.Equals("RSA PUBLIC KEY"))
                        {
                            aQ(key, ByteTextHelper.VU(ByteTextHelper.h(body, "RSA PUBLIC KEY")));
                            if (formatCode != null)
                            {
                                formatCode[0] = inlineData ? 7 : 6;
                            }
                            ParseResult result = new ParseResult();
                            result.F = key;
                            result.P = ByteTextHelper.VC(uQ(key));
                            sink.M(result);
                        }
                        else if (tag.Equals("DSA PUBLIC KEY"))
                        {
                            aQ(key, ByteTextHelper.VU(ByteTextHelper.h(body, "DSA PUBLIC KEY")));
                            if (formatCode != null)
                            {
                                formatCode[0] = inlineData ? 7 : 6;
                            }
                            ParseResult result = new ParseResult();
                            result.F = key;
                            result.P = ByteTextHelper.VC(uQ(key));
                            sink.M(result);
                        }
                        else if (tag.Equals("EC PUBLIC KEY"))
                        {
                            aQ(key, ByteTextHelper.VU(ByteTextHelper.h(body, "EC PUBLIC KEY")));
                            if (formatCode != null)
                            {
                                formatCode[0] = inlineData ? 7 : 6;
                            }
                            ParseResult result = new ParseResult();
                            result.F = key;
                            result.P = ByteTextHelper.VC(uQ(key));
                            sink.M(result);
                        }
                        else if (tag.Equals("SECURITY KEY"))
                        {
                            XmlKeyData securityKey = new XmlKeyData();
                            // A SECURITY KEY block is parsed from the whole input text, not from
                            // its own body. This is also the only PEM case whose code, 20, does
                            // not depend on inlineData.
                            securityKey.J(text, password);
                            if (formatCode != null)
                            {
                                formatCode[0] = 20;
                            }
                            ParseResult result = new ParseResult();
                            result.cyi = securityKey;
                            result.P = data;
                            sink.M(result);
                        }
                        else if (logger != null)
                        {
                            logger.h("Unknown PEM tag (" + tag + ") was ignored.\r\n");
                        }
                    }
                }
                index++;
            }
            // The pairing runs only when the input held exactly two blocks, one certificate and
            // one private key of a kind that sets privateKey. Those blocks already went to the
            // sink one by one, so jf sees them again as a combined result. Three blocks, for
            // example a certificate, a key and a chain certificate, skip this step.
            if (pemTags.I() == 2 && lastCertificate != null && privateKey != null)
            {
                // R receives the certificate's b.w value, the password and the key, with a null
                // CertificateNode. The bytes it returns are passed on by jf together with the same
                // password.
                byte[] pfxBytes = R(lastCertificate.b.w, password, privateKey, (CertificateNode)null);
                jf(sink, pfxBytes, password);
                if (formatCode != null)
                {
                    formatCode[0] = inlineData ? 7 : 6;
                }
            }
        }
        else
        {
            // Text that passes IsBase64String replaces data with ByteTextHelper.l(text). Every
            // later use of data, including the final SSH attempt, then sees those bytes instead of
            // the raw input.
            if (IsBase64String(text))
            {
                data = ByteTextHelper.l(text);
            }
            // The PFX, X509 and PKCS7 attempts run only when Xl accepts data. Even if all three
            // fail, control still reaches the XML attempt below.
            if (PfxValidator.Xl(data, true))
            {
                try
                {
                    // Attempts run in a fixed order, and the first that does not throw reports its
                    // result and returns. Reordering them changes which format wins for data that
                    // more than one parser accepts.
                    PfxData pfx = new PfxData();
                    pfx.G(data, password);
                    if (formatCode != null)
                    {
                        formatCode[0] = inlineData ? 3 : 2;
                    }
                    ParseResult result = new ParseResult();
                    result.I = pfx;
                    result.P = data;
                    sink.M(result);
                    if (logger != null)
                    {
                        logger.h("Successfully parsed ASN.1 input data as PFX certificate.\r\n");
                    }
                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.h("Parsing ASN.1 input data as PFX certificate failed: " + CryptoException.a(ex) + "\r\n");
                    }
                    // A CryptoException with code 500 from the PFX attempt ends parsing at once.
                    // formatCode is set to the PFX code, but nothing is sent to the sink; any
                    // other failure falls through to the X509 attempt.
                    if (ex is CryptoException && ((CryptoException)ex).e() == 500)
                    {
                        if (formatCode != null)
                        {
                            formatCode[0] = inlineData ? 3 : 2;
                        }
                        return;
                    }
                }
                // The X509 attempt reuses the same data bytes and reports the PEM code pair 7/6,
                // the same as a PEM CERTIFICATE block.
                try
                {
                    X509CertificateData certificate = new X509CertificateData(data);
                    if (formatCode != null)
                    {
                        formatCode[0] = inlineData ? 7 : 6;
                    }
                    ParseResult result = new ParseResult();
                    result.x = certificate;
                    result.P = ByteTextHelper.h(data, "CERTIFICATE");
                    sink.M(result);
                    if (logger != null)
                    {
                        logger.h("Successfully parsed ASN.1 input data as X509 certificate.\r\n");
                    }
                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.h("Parsing ASN.1 input data as X509 certificate failed: " + CryptoException.a(ex) + "\r\n");
                    }
                }
                try
                {
                    Pkcs7Data pkcs7 = new Pkcs7Data();
                    pkcs7.y(data);
                    if (formatCode != null)
                    {
                        formatCode[0] = inlineData ? 12 : 11;
                    }
                    ParseResult result = new ParseResult();
                    result.Q = pkcs7;
                    result.P = data;
                    sink.M(result);
                    if (logger != null)
                    {
                        logger.h("Successfully parsed ASN.1 input data as P7B certificate.\r\n");
                    }
                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.h("Parsing ASN.1 input data as P7B certificate failed: " + CryptoException.a(ex) + "\r\n");
                    }
                }
            }
            // jp fills the two XML lists from text. The reporting loops sit inside the same try,
            // so an exception in them is logged as an XML failure and parsing moves on to PPK.
            try
            {
                jp(text, xmlCertificates, xmlKeys);
                if (formatCode != null)
                {
                    formatCode[0] = inlineData ? 17 : 16;
                }
                int index = 0;
                while (index < xmlCertificates.I())
                {
                    ParseResult result = new ParseResult();
                    result.x = (X509CertificateData)xmlCertificates.R(index);
                    // P comes from the certificate's p() bytes with the tag name, not from the
                    // input.
                    result.P = ByteTextHelper.h(result.x.p(), "CERTIFICATE");
                    sink.M(result);
                    index++;
                }
                index = 0;
                while (index < xmlKeys.I())
                {
                    ParseResult result = new ParseResult();
                    result.F = (KeyContainer)xmlKeys.R(index);
                    result.P = ByteTextHelper.VC(uQ(result.F));
                    sink.M(result);
                    index++;
                }
                if (logger != null)
                {
                    logger.h("Successfully parsed ASCII input data as XML.\r\n");
                }
                return;
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.h("Parsing input data as XML failed: " + CryptoException.a(ex) + "\r\n");
                }
            }
            try
            {
                KeyContainer key = new KeyContainer();
                S(key, text, password);
                if (formatCode != null)
                {
                    formatCode[0] = inlineData ? 15 : 14;
                }
                ParseResult result = new ParseResult();
                result.F = key;
                result.P = ByteTextHelper.VC(uQ(key));
                sink.M(result);
                if (logger != null)
                {
                    logger.h("Successfully parsed ASCII input data as PPK.\r\n");
                }
                return;
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.h("Parsing input data as PPK failed: " + CryptoException.a(ex) + "\r\n");
                }
                // A PPK failure whose message equals PpkErrorMessage stops all further attempts.
                // formatCode is set to PPK and no result is sent; any other message falls through
                // to JWK.
                if (CryptoException.a(ex).Equals(PpkErrorMessage))
                {
                    if (formatCode != null)
                    {
                        formatCode[0] = inlineData ? 15 : 14;
                    }
                    return;
                }
            }
            try
            {
                KeyContainer key = new KeyContainer();
                aR(key, text);
                if (formatCode != null)
                {
                    formatCode[0] = inlineData ? 19 : 18;
                }
                ParseResult result = new ParseResult();
                result.F = key;
                result.P = ByteTextHelper.VC(uQ(key));
                sink.M(result);
                if (logger != null)
                {
                    logger.h("Successfully parsed ASCII input data as JWK.\r\n");
                }
                return;
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.h("Parsing input data as JWK failed: " + CryptoException.a(ex) + "\r\n");
                }
            }
            try
            {
                KeyContainer key = new KeyContainer();
                aF(key, text);
                if (formatCode != null)
                {
                    // Unlike the other pairs, the OpenSSH and headerless SSH attempts put the
                    // lower code, 10, on inline input and 13 on file input. GetFormatName names
                    // both "SSH Public Key".
                    formatCode[0] = inlineData ? 10 : 13;
                }
                ParseResult result = new ParseResult();
                result.F = key;
                result.P = ByteTextHelper.VC(uQ(key));
                sink.M(result);
                if (logger != null)
                {
                    logger.h("Successfully parsed ASCII input data as OpenSSH public key.\r\n");
                }
                return;
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.h("Parsing input data as OpenSSH public key failed: " + CryptoException.a(ex) + "\r\n");
                }
            }
            try
            {
                KeyContainer key = new KeyContainer();
                // aL takes the bytes in data, which may already be decoded from the text, rather
                // than text. The PEM SSH2 PUBLIC KEY branch calls the same aL on a block body.
                aL(key, data);
                if (formatCode != null)
                {
                    formatCode[0] = inlineData ? 10 : 13;
                }
                ParseResult result = new ParseResult();
                result.F = key;
                result.P = ByteTextHelper.VC(uQ(key));
                sink.M(result);
                if (logger != null)
                {
                    logger.h("Successfully parsed ASCII input data as SSH public key without header.\r\n");
                }
                return;
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.h("Parsing input data as SSH public key without header failed: " + CryptoException.a(ex) + "\r\n");
                }
            }
            // Nothing reached the sink at this point. fromFile may still be true if the input was
            // loaded from a file.
            if (logger != null)
            {
                logger.h("All attempts to parse the input data failed.\n");
            }
        }
    }
    /// <summary>
    /// Checks the text's shape only, without decoding it. The text, bounded by calls to ap at both
    /// ends, must hold only the 64 letters, digits, '+' and '/', then at most two '=' at the very
    /// end. Any run of blanks inside must contain a CR or LF, and the counted characters, padding
    /// included, must be a non-zero multiple of four.
    /// </summary>
    public static bool IsBase64String(string text)
    {
        int position = 0;
        int length = text.Length;
        char current = ' ';
        // If ap's return already reaches the end of the text, the method reports false, so input
        // with nothing left to scan is never treated as base64.
        position = ap(text, position);
        if (position >= length)
        {
            return false;
        }
        // count includes padding characters, so "AB==" counts 4 and passes, while "AB=" counts 3
        // and fails the final check.
        int count = 0;
        bool sawLineBreak = false;
        while (true)
        {
            while (position < length)
            {
                current = text[position];
                // current holds the character that stopped this scan. The branches below decide
                // from it whether the scan may go on.
                if ((current >= '0' && current <= '9') || (current >= 'a' && current <= 'z') || (current >= 'A' && current <= 'Z') || current == '/' || current == '+')
                {
                    position++;
                    count++;
                }
                else
                {
                    break;
                }
            }
            if (position >= length)
            {
                break;
            }
            // A whitespace run is accepted only if it contains a line break. "QUJD QUJD" returns
            // false at the space, while "QUJD\r\nQUJD" continues to the second group and counts 8.
            if (current == ' ' || current == '\t' || current == '\r' || current == '\n')
            {
                sawLineBreak = false;
                while (position < length && (current == ' ' || current == '\t' || current == '\r' || current == '\n'))
                {
                    sawLineBreak = sawLineBreak || current == '\r' || current == '\n';
                    position++;
                    if (position < length)
                    {
                        current = text[position];
                    }
                }
                if (position >= length)
                {
                    break;
                }
                // Whitespace that reaches the end of the text is accepted even without a line
                // break, because the break above comes first.
                if (!sawLineBreak)
                {
                    return false;
                }
            }
            else if (current == '=')
            {
                // Padding ends the scan after one or two '='. Whatever follows must be consumed by
                // the ap call below, or position stays short of the end and the result is false.
                position++;
                count++;
                if (position < length && text[position] == '=')
                {
                    position++;
                    count++;
                }
                break;
            }
            else
            {
                return false;
            }
        }
        position = ap(text, position);
        // For example, a scan that counts 6 characters and reaches the end still fails, because 6
        // % 4 is 2. Any character outside the alphabet, blanks and '=' returns false earlier.
        bool result = (position >= length && count > 0 && count % 4 == 0);
        return result;
    }
    /// <summary>
    /// Maps the codes set by ParseInput, and a few others, to names. Each format owns two adjacent
    /// codes for the inline and file cases. Codes with no case, such as 20 or 21, return "Unknown".
    /// </summary>
    public static string GetFormatName(int format)
    {
        string name;
        switch (format)
        {
        case 0:
            name = "User";
            break;
        case 1:
            name = "Machine";
            break;
        case 2:
        case 3:
            name = "PFX";
            break;
        case 4:
        case 5:
            name = "JKS";
            break;
        case 6:
        case 7:
            name = "PEM";
            break;
        case 8:
        case 9:
            name = "Public Key";
            break;
        case 11:
        case 12:
            name = "P7B";
            break;
        case 10:
        case 13:
            name = "SSH Public Key";
            break;
        case 14:
        case 15:
            name = "PPK";
            break;
        case 16:
        case 17:
            name = "XML";
            break;
        case 18:
        case 19:
            name = "JWK";
            break;
        case 99:
            name = "Auto";
            break;
        default:
            name = "Unknown";
            break;
        }
        return name;
    }
    /// <summary>
    /// Cuts text at each occurrence of the begin-certificate marker and gives the pieces to a
    /// PemBlockCollector, whose U() supplies the returned array. For markers at offsets 0 and 900,
    /// the first search finds 0 (not past start), so position moves to 1. The next search finds
    /// 900, which closes the piece from 0 to 900 and sets start to 900. The last search returns -1,
    /// and the tail from 900 becomes the second piece.
    /// </summary>
    public static string[] SplitCertificates(string text)
    {
        PemBlockCollector blocks = new PemBlockCollector();
        int start = 0;
        int position = 0;
        while (true)
        {
            position = text.IndexOf("-----BEGIN CERTIFICATE-----", position);
            // Text before the first marker, for example a label at offsets 0 to 49 when the marker
            // is at 50, becomes a piece of its own.
            if (position > start)
            {
                blocks.h(ByteTextHelper.W(text, start, position));
                start = position;
            }
            else if (position < 0)
            {
                // start begins at 0 and is only ever set to positive marker positions, so the tail
                // from start is always passed on. Text without any marker, the empty string
                // included, yields the whole text as one piece.
                if (start >= 0)
                {
                    blocks.h(ByteTextHelper.gh(text, start));
                }
                break;
            }
            // position is moved one past the match so the next IndexOf does not find the same
            // marker again.
            position++;
        }
        string[] result = blocks.U();
        return result;
    }
    /// <summary>
    /// Fetches url with a GET that follows redirects and returns the body bytes. A status other
    /// than 200, or any exception, is swallowed. The caller then gets whatever was buffered, which
    /// is an empty array if nothing was read, so an unreachable list cannot be told apart from an
    /// empty one.
    /// </summary>
    private static byte[] DownloadBytes(string url)
    {
        HttpWebRequest request = null;
        HttpWebResponse response = null;
        MemoryStream buffer = new MemoryStream();
        try
        {
            request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.AllowAutoRedirect = true;
            response = (HttpWebResponse)request.GetResponse();
            // The body is read in 4096-byte chunks until Read returns 0.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();
                byte[] chunk = new byte[4096];
                int read = stream.Read(chunk, 0, chunk.Length);
                while (read > 0)
                {
                    buffer.Write(chunk, 0, read);
                    read = stream.Read(chunk, 0, chunk.Length);
                }
            }
        }
        catch
        {
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
        }
        byte[] result = buffer.ToArray();
        return result;
    }
    /// <summary>
    /// Same as VerifyChainCore with revocation checking turned off.
    /// </summary>
    public static uint VerifyChain(CertificateNode certificate, ItemList chain, string trustedCertificates, string storeName, int flags, string serverName, string allowedAlgorithms, string[] errors, string[] status)
    {
        uint result = VerifyChainCore(certificate, chain, trustedCertificates, storeName, flags, serverName, allowedAlgorithms, errors, status, false);
        return result;
    }
    /// <summary>
    /// errors and status must each have at least one element. status[0] always receives a message,
    /// while errors[0] is written only when an exception escapes the chain-building block. The
    /// result starts at VerifyStatus.f, and each later step runs only while it still holds f,
    /// except the algorithm check, which can replace any earlier result with 280.
    /// </summary>
    public static uint VerifyChainCore(CertificateNode certificate, ItemList chain, string trustedCertificates, string storeName, int flags, string serverName, string allowedAlgorithms, string[] errors, string[] status, bool checkRevocation)
    {
        uint result = VerifyStatus.f;
        status[0] = "OK";
        // Setting bit 1 in flags skips the validity-period check. Any non-zero value from CS()
        // yields VerifyStatus.L, and that then skips chain building, the revocation checks and the
        // server-name check.
        if ((flags & 1) == 0)
        {
            int validity = certificate.CS();
            if (validity != 0)
            {
                status[0] = "A required certificate is not within its validity period.";
                result = VerifyStatus.L;
            }
        }
        // The chain entries are joined with CRLF into one text. That text is used only when the
        // chain holds more than one entry.
        string chainText = "";
        int index = 0;
        while (index < chain.I())
        {
            if (chainText.Length > 0)
            {
                chainText += "\r\n";
            }
            chainText += (string)chain.R(index);
            index++;
        }
        try
        {
            ChainBuilder builder = new ChainBuilder();
            CertificateNode chainNode = certificate;
            // With two or more chain entries, the joined text is wrapped in a new CertificateNode
            // of kind 9, using the leaf's CB() value. With zero or one entry, the leaf itself is
            // handed to the builder.
            if (chain.I() > 1 && chainText.Length > 0)
            {
                chainNode = new CertificateNode(9, chainText, "", certificate.CB());
            }
            if (result == VerifyStatus.f)
            {
                // Trusted certificates are split into pieces and wrapped as kind 7 nodes with "*"
                // before the builder uses them. This happens only when VN is false for
                // trustedCertificates.
                if (!ByteTextHelper.VN(trustedCertificates))
                {
                    string[] trustedList = SplitCertificates(trustedCertificates);
                    ItemList trustedNodes = new ItemList();
                    index = 0;
                    while (index < trustedList.Length)
                    {
                        CertificateNode trustedNode = new CertificateNode(7, trustedList[index], "", "*");
                        trustedNodes.Add(trustedNode);
                        index++;
                    }
                    builder.T(trustedNodes);
                }
                // A non-zero return from builder.p is reported as an untrusted root with
                // VerifyStatus.A. The revocation checks below still run in that case.
                if (builder.p(chainNode, storeName, flags) != 0)
                {
                    result = VerifyStatus.A;
                    status[0] = "A certification chain processed correctly but terminated in a root certificate not trusted by the trust provider.";
                }
                if (checkRevocation)
                {
                    try
                    {
                        // The leaf is checked with start index 0, so the issuer search in
                        // CheckRevocation looks at every node of the chain.
                        CheckRevocation(certificate, 0, chainNode, chain, trustedCertificates);
                        // Chain entries from index 1 on are rebuilt as kind 9 nodes and checked in
                        // turn, each searching for its issuer from its own index. Entry 0 is
                        // skipped because the leaf was just checked.
                        index = 1;
                        while (index < chain.I())
                        {
                            CertificateNode chainEntry = new CertificateNode(9, (string)chain.R(index), "", "*");
                            CheckRevocation(chainEntry, index, chainNode, chain, trustedCertificates);
                            index++;
                        }
                        // Trusted certificates from the second piece on are also checked, reusing
                        // the piece index as the start index for the issuer search.
                        if (!ByteTextHelper.VN(trustedCertificates))
                        {
                            string[] trustedList = SplitCertificates(trustedCertificates);
                            index = 1;
                            while (index < trustedList.Length)
                            {
                                CertificateNode chainEntry = new CertificateNode(9, trustedList[index], "", "*");
                                CheckRevocation(chainEntry, index, chainNode, chain, trustedCertificates);
                                index++;
                            }
                        }
                    }
                    catch (CryptoException cryptoError)
                    {
                        // The first revocation failure stops the checks. Its code and message
                        // replace the result, so a 280 from CheckRevocation becomes the returned
                        // code.
                        result = (uint)cryptoError.e();
                        status[0] = cryptoError.B();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // An unexpected exception always fills errors[0]. It changes result and status only
            // when no earlier failure had been recorded.
            errors[0] = "Error verifying certificate chain: " + CryptoException.a(ex);
            if (result == VerifyStatus.f)
            {
                result = VerifyStatus.A;
                status[0] = errors[0];
            }
        }
        // Name matching runs only when everything so far passed and serverName is given. Failing
        // both VerifyStatus.R against the certificate's CB() value and VerifyStatus.B against its
        // D() value gives 275.
        if (result == VerifyStatus.f && !ByteTextHelper.VN(serverName) && !VerifyStatus.R(certificate.CB(), serverName) && !VerifyStatus.B(certificate.D(), serverName))
        {
            result = 275u;
            status[0] = "Server name does not match server certificate";
        }
        // This check runs whatever the result so far, as long as an algorithm list is given and
        // the certificate reports a signature algorithm. Its returns of 280 override any earlier
        // code and message.
        if (!ByteTextHelper.VN(allowedAlgorithms) && certificate != null && certificate.CG() != null)
        {
            string signatureAlgorithm = certificate.CG().Trim();
            bool allowed = true;
            // Each recognised algorithm name is turned into a hash name and key type for
            // IsAlgorithmAllowed. The first matching gT test decides, so the order of these tests
            // matters.
            if (ByteTextHelper.gT(signatureAlgorithm, "sha1RSA"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha1", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "DATA_STRUCTURE"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha1", "dsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "dsa-with-sha256"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha256", "dsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "RSA_MD5"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "md5", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "RSA_MD5RSA"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "md5", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "RSA_SHA1RSA"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha1", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "RSA_SHA256RSA"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha256", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "RSA_SHA384RSA"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha384", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "RSA_SHA512RSA"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha512", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "RSA_SHA224RSA"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha224", "rsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "ECDSA_SHA1"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha1", "ecdsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "ECDSA_SHA224"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha224", "ecdsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "ECDSA_SHA256"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha256", "ecdsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "ECDSA_SHA384"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha384", "ecdsa");
            }
            else if (ByteTextHelper.gT(signatureAlgorithm, "ECDSA_SHA512"))
            {
                allowed = IsAlgorithmAllowed(allowedAlgorithms, "sha512", "ecdsa");
            }
            else
            {
                // An algorithm name that none of the tests recognise is rejected even if the
                // allowed list contains "all-all".
                status[0] = "Unrecognized server certificate signature algorithm (" + signatureAlgorithm + ").";
                return 280u;
            }
            // A rejected algorithm overwrites status even when an earlier step had already set a
            // failure message.
            if (!allowed)
            {
                status[0] = "Unsupported certificate signature algorithm (" + signatureAlgorithm + "). Supported signature algorithms: " + allowedAlgorithms;
                return 280u;
            }
        }
        return result;
    }
    /// <summary>
    /// Checks certificate against every CRL named by an http or https entry in W(), and ignores
    /// entries with other schemes. A revoked serial, or a CRL whose signature fails against a found
    /// issuer, throws CryptoException 280. The caller turns that into the result code.
    /// </summary>
    private static void CheckRevocation(CertificateNode certificate, int startIndex, CertificateNode chainNode, ItemList chain, string trustedCertificates)
    {
        ItemList distributionPoints = certificate.W();
        int index = 0;
        while (index < distributionPoints.I())
        {
            string url = ((string)distributionPoints.R(index)).Trim();
            // The list is downloaded and loaded for every qualifying entry on each call. The same
            // URL appearing in several certificates is therefore fetched once per certificate.
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                CrlInfo crl = new CrlInfo();
                crl.T(DownloadBytes(url));
                CertificateNode issuer = null;
                // The CRL issuer is looked up first among the built chain's nodes, starting at
                // startIndex. An issuer counts when its Bk subject string equals crl.i exactly.
                if (chain.I() > 1)
                {
                    CertificateNode[] nodes = chainNode.M();
                    int nodeIndex = startIndex;
                    while (nodeIndex < nodes.Length)
                    {
                        CertificateNode candidate = nodes[nodeIndex];
                        string subject = Bk(candidate.CB());
                        if (crl.i.Equals(subject))
                        {
                            issuer = candidate;
                            break;
                        }
                        nodeIndex++;
                    }
                }
                // The trusted list is searched from its first piece only when the chain search
                // found nothing.
                if (issuer == null && !ByteTextHelper.VN(trustedCertificates))
                {
                    string[] trustedList = SplitCertificates(trustedCertificates);
                    int nodeIndex = 0;
                    while (nodeIndex < trustedList.Length)
                    {
                        CertificateNode candidate = new CertificateNode(7, trustedList[nodeIndex], "", "*");
                        string subject = Bk(candidate.CB());
                        if (crl.i.Equals(subject))
                        {
                            issuer = candidate;
                            break;
                        }
                        nodeIndex++;
                    }
                }
                // K checks the CRL's X, l and F values against the issuer found above.
                if (issuer != null && !K(crl.X, crl.l, crl.F, issuer))
                {
                    throw new CryptoException(280, "Server CRL cert signature mismatched.");
                }
                // crl.e and crl.O are read at the same index, so a revoked serial's date must sit
                // at the same position as the serial. The serial compared is the certificate's
                // Cq() converted by VQ, and ao decides the match.
                if (crl.e.I() != 0)
                {
                    byte[] serialNumber = ByteTextHelper.VQ(certificate.Cq());
                    int revokedIndex = 0;
                    while (revokedIndex < crl.e.I())
                    {
                        if (ao((byte[])crl.e.R(revokedIndex), serialNumber))
                        {
                            throw new CryptoException(280, "The certificate was revoked. The revocation date is: " + crl.O.R(revokedIndex));
                        }
                        revokedIndex++;
                    }
                }
            }
            index++;
        }
    }
    /// <summary>
    /// Returns true only when a single list entry matches both the hash name and the key type.
    /// Matches are not combined across entries: the flags are reset after every two-part entry that
    /// fails to match both. For hashName "sha1" and keyType "ecdsa", parts ("sha256","rsa") match
    /// nothing, while ("all","ecdsa") match both and end the loop.
    /// </summary>
    private static bool IsAlgorithmAllowed(string allowedAlgorithms, string hashName, string keyType)
    {
        string[] entries = ByteTextHelper.O(allowedAlgorithms, ",", true, true);
        bool hashAllowed = false;
        bool keyAllowed = false;
        int index = 0;
        while (index < entries.Length)
        {
            string[] parts = ByteTextHelper.O(entries[index], "-", true, true);
            // Entries that O does not split into exactly two parts are ignored.
            if (parts.Length == 2)
            {
                string hashPart = parts[0].Trim().ToLower();
                string keyPart = parts[1].Trim().ToLower();
                if (!hashAllowed)
                {
                    // Each named hash matches only itself. "none" matches only a hashName of
                    // "none", and any name not listed here never matches.
                    if (hashPart.Equals("none") && hashPart.Equals(hashName))
                    {
                        hashAllowed = true;
                    }
                    else if (hashPart.Equals("md5") && hashPart.Equals(hashName))
                    {
                        hashAllowed = true;
                    }
                    else if (hashPart.Equals("sha1") && hashPart.Equals(hashName))
                    {
                        hashAllowed = true;
                    }
                    else if (hashPart.Equals("sha224") && hashPart.Equals(hashName))
                    {
                        hashAllowed = true;
                    }
                    else if (hashPart.Equals("sha256") && hashPart.Equals(hashName))
                    {
                        hashAllowed = true;
                    }
                    else if (hashPart.Equals("sha384") && hashPart.Equals(hashName))
                    {
                        hashAllowed = true;
                    }
                    else if (hashPart.Equals("sha512") && hashPart.Equals(hashName))
                    {
                        hashAllowed = true;
                    }
                    else if (hashPart.Equals("all"))
                    {
                        // "all" in either position acts as a wildcard, so "all-all" accepts any
                        // hash and key type that reach this method.
                        hashAllowed = true;
                    }
                }
                if (!keyAllowed)
                {
                    if (keyPart.Equals("anonymous") && keyPart.Equals(keyType))
                    {
                        keyAllowed = true;
                    }
                    else if (keyPart.Equals("rsa") && keyPart.Equals(keyType))
                    {
                        keyAllowed = true;
                    }
                    else if (keyPart.Equals("dsa") && keyPart.Equals(keyType))
                    {
                        keyAllowed = true;
                    }
                    else if (keyPart.Equals("ecdsa") && keyPart.Equals(keyType))
                    {
                        keyAllowed = true;
                    }
                    else if (keyPart.Equals("all"))
                    {
                        keyAllowed = true;
                    }
                }
                if (hashAllowed && keyAllowed)
                {
                    break;
                }
                // This reset is what stops "sha1-dsa" and "sha256-rsa" from together allowing sha1
                // with rsa.
                hashAllowed = false;
                keyAllowed = false;
            }
            index++;
        }
        // An empty list, or one where no entry splits into two parts, gives false.
        bool result = (hashAllowed && keyAllowed);
        return result;
    }
    }
}
