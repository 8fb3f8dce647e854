// The part's types that its files name and no part holds (nor the engine under another name), with the members
// their callers name. Most of these are the provider's script runtime (operation contexts, input maps, text and
// path helpers) and its document parsers' bases; where their behaviour could not be read from the callers they
// refuse with a NotSupportedException naming the member, so the paths on them build but stop there clearly.
using System.Collections.Generic;
using EvdeFen.Sql;
using System;

namespace djo250e {
	internal class jrF {
		public static dynamic x(object p0, object p1, object p2) { throw new NotSupportedException("jrF.x is not here."); }
		public static dynamic g(object p0, object p1, object p2, object p3) { throw new NotSupportedException("jrF.g is not here."); }
	}
	internal class yBy {
		public static dynamic c(object p0, object p1, object p2) { throw new NotSupportedException("yBy.c is not here."); }
	}
	internal partial class rQ {
		public static dynamic jC(object p0) { throw new NotSupportedException("rQ.jC is not here."); }
		public static dynamic a(object p0, object p1) { throw new NotSupportedException("rQ.a is not here."); }
		public static dynamic MF(object p0, object p1) { throw new NotSupportedException("rQ.MF is not here."); }
		public static dynamic y(object p0, object p1, object p2) { throw new NotSupportedException("rQ.y is not here."); }
		public static dynamic jB(object p0) { throw new NotSupportedException("rQ.jB is not here."); }
		public static dynamic d(object p0, object p1, object p2, object p3) { throw new NotSupportedException("rQ.d is not here."); }
		public static dynamic P(object p0, object p1, object p2) { throw new NotSupportedException("rQ.P is not here."); }
		public static dynamic M(object p0, object p1) { throw new NotSupportedException("rQ.M is not here."); }
		public static dynamic jm(object p0) { throw new NotSupportedException("rQ.jm is not here."); }
		public static dynamic jw(object p0) { throw new NotSupportedException("rQ.jw is not here."); }
		public static dynamic jN(object p0) { throw new NotSupportedException("rQ.jN is not here."); }
		public static dynamic Kq(object p0, object p1, object p2) { throw new NotSupportedException("rQ.Kq is not here."); }
		public static dynamic Mr(object p0, object p1) { throw new NotSupportedException("rQ.Mr is not here."); }
	}
	internal class yBP {
		public static dynamic v(object p0) { throw new NotSupportedException("yBP.v is not here."); }
	}
	internal class yBw {
		public static dynamic x(object p0) { throw new NotSupportedException("yBw.x is not here."); }
	}
	internal class yCQ {
		public static dynamic J(object p0) { throw new NotSupportedException("yCQ.J is not here."); }
		public static dynamic L(object p0) { throw new NotSupportedException("yCQ.L is not here."); }
		public static dynamic u(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yCQ.u is not here."); }
	}
	internal class xQE {
		public static dynamic j { get { throw new NotSupportedException("xQE.j is not here."); } }
	}
	internal class xyy {
		public static dynamic K { get { throw new NotSupportedException("xyy.K is not here."); } }
	}
	internal class xyG {
		public static dynamic w { get { throw new NotSupportedException("xyG.w is not here."); } }
	}
	internal class xz {
		public static dynamic Qx { get { throw new NotSupportedException("xz.Qx is not here."); } }
		public static dynamic r { get { throw new NotSupportedException("xz.r is not here."); } }
		public static dynamic j { get { throw new NotSupportedException("xz.j is not here."); } }
		public static dynamic I { get { throw new NotSupportedException("xz.I is not here."); } }
		public static dynamic jB { get { throw new NotSupportedException("xz.jB is not here."); } }
		public static dynamic jh { get { throw new NotSupportedException("xz.jh is not here."); } }
		public static dynamic jS { get { throw new NotSupportedException("xz.jS is not here."); } }
		public static dynamic auk { get { throw new NotSupportedException("xz.auk is not here."); } }
		public static dynamic jG { get { throw new NotSupportedException("xz.jG is not here."); } }
	}
	internal class zC {
		public static dynamic u(object p0) { throw new NotSupportedException("zC.u is not here."); }
		public static dynamic a(object p0) { throw new NotSupportedException("zC.a is not here."); }
	}
	internal class ywu {
		public static dynamic F(params object[] args) { throw new NotSupportedException("ywu.F is not here."); }
	}
	internal partial class yMT {
	}
	internal class yh {
		public static dynamic u(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yh.u is not here."); }
	}
	internal class jVQ {
		public static dynamic H(params object[] args) { throw new NotSupportedException("jVQ.H is not here."); }
	}
	internal class ywO {
		public static dynamic P { get { throw new NotSupportedException("ywO.P is not here."); } }
		public static dynamic m { get { throw new NotSupportedException("ywO.m is not here."); } }
	}
	internal class yPP {
		public static dynamic q(object p0, object p1) { throw new NotSupportedException("yPP.q is not here."); }
	}
	internal class ErrorWrapper {
		public static dynamic P(object p0) { throw new NotSupportedException("ErrorWrapper.P is not here."); }
		public static dynamic Md(object p0) { throw new NotSupportedException("ErrorWrapper.Md is not here."); }
		public static dynamic S(object p0, object p1) { throw new NotSupportedException("ErrorWrapper.S is not here."); }
		public static dynamic cj(object p0, object p1) { throw new NotSupportedException("ErrorWrapper.cj is not here."); }
	}
	internal class ProtocolKinds {
		public static dynamic c { get { throw new NotSupportedException("ProtocolKinds.c is not here."); } }
	}
	internal class ResultFactory {
		public static dynamic M(object p0, object p1) { throw new NotSupportedException("ResultFactory.M is not here."); }
		public static dynamic i(object p0) { throw new NotSupportedException("ResultFactory.i is not here."); }
		public static dynamic v(object p0) { throw new NotSupportedException("ResultFactory.v is not here."); }
	}
	internal class ErrorFactory {
		public static dynamic M(params object[] args) { throw new NotSupportedException("ErrorFactory.M is not here."); }
		public static dynamic a(params object[] args) { throw new NotSupportedException("ErrorFactory.a is not here."); }
		public static dynamic F(object p0, object p1) { throw new NotSupportedException("ErrorFactory.F is not here."); }
	}
	internal class StringSlicer {
		public static dynamic v(object p0, object p1, object p2) { throw new NotSupportedException("StringSlicer.v is not here."); }
		public static dynamic i(object p0, object p1) { throw new NotSupportedException("StringSlicer.i is not here."); }
	}
	internal class FtpCommandException : Exception {
	}
	internal class PathBuilder {
		public PathBuilder(params object[] args) { }
		public dynamic mE(object p0) { throw new NotSupportedException("PathBuilder.mE is not here."); }
	}
	internal class JsonNode {
		public dynamic po(object p0) { throw new NotSupportedException("JsonNode.po is not here."); }
	}
	internal class DateParser {
		public static dynamic R(object p0) { throw new NotSupportedException("DateParser.R is not here."); }
	}
	internal class JsonPatchBuilder {
		public dynamic d(object p0, object p1, object p2) { throw new NotSupportedException("JsonPatchBuilder.d is not here."); }
	}
	internal class Gr {
	}
	internal class ResponseBuffer : IResponseSink {
		public dynamic Q(params object[] args) { throw new NotSupportedException("ResponseBuffer.Q is not here."); }
	}
	internal class IResponseSink {
	}
	internal class JsonWriter {
		public dynamic R(object p0) { throw new NotSupportedException("JsonWriter.R is not here."); }
		public dynamic i(object p0) { throw new NotSupportedException("JsonWriter.i is not here."); }
		public dynamic e(params object[] args) { throw new NotSupportedException("JsonWriter.e is not here."); }
		public dynamic Eb(object p0) { throw new NotSupportedException("JsonWriter.Eb is not here."); }
		public dynamic T(params object[] args) { throw new NotSupportedException("JsonWriter.T is not here."); }
		public dynamic Ep(object p0) { throw new NotSupportedException("JsonWriter.Ep is not here."); }
	}
	internal class ListResultBuilder {
		public ListResultBuilder(params object[] args) { }
		public dynamic bb(object p0) { throw new NotSupportedException("ListResultBuilder.bb is not here."); }
		public dynamic bI(object p0) { throw new NotSupportedException("ListResultBuilder.bI is not here."); }
		public dynamic e(object p0) { throw new NotSupportedException("ListResultBuilder.e is not here."); }
		public dynamic H(object p0) { throw new NotSupportedException("ListResultBuilder.H is not here."); }
		public dynamic R(object p0) { throw new NotSupportedException("ListResultBuilder.R is not here."); }
		public dynamic i(params object[] args) { throw new NotSupportedException("ListResultBuilder.i is not here."); }
	}
	internal interface IRequestSource {
	}
	internal class ParameterList<T0> {
		public dynamic Add(object p0) { throw new NotSupportedException("ParameterList.Add is not here."); }
	}
	internal class UrlBuilder {
		public static dynamic jm(object p0) { throw new NotSupportedException("UrlBuilder.jm is not here."); }
	}
	internal class RequestExecutor {
		internal delegate void RequestAction();

		/// <summary>Runs the request.</summary>
		public static void H(object settings, RequestAction action) {
			action();
		}
	}
	internal class XmlPathReader {
		public dynamic jO(object p0) { throw new NotSupportedException("XmlPathReader.jO is not here."); }
		public dynamic jH(object p0) { throw new NotSupportedException("XmlPathReader.jH is not here."); }
		public dynamic WF(params object[] args) { throw new NotSupportedException("XmlPathReader.WF is not here."); }
	}
	internal class XmlBuilder {
		public dynamic x(object p0) { throw new NotSupportedException("XmlBuilder.x is not here."); }
		public dynamic y(object p0, object p1) { throw new NotSupportedException("XmlBuilder.y is not here."); }
	}
	internal class JobPool {
		public JobPool(params object[] args) { }
		public dynamic k(object p0) { throw new NotSupportedException("JobPool.k is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("JobPool.d is not here."); }
		public dynamic k(params object[] args) { throw new NotSupportedException("JobPool.k is not here."); }
	}
	internal class ArrayCopier {
		public static dynamic P(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("ArrayCopier.P is not here."); }
	}
	internal class CompressionFileSystem : StorageFileSystem {
		public CompressionFileSystem(params object[] args) { }
	}
	internal class ReconnectingFileSystem {
		public ReconnectingFileSystem(params object[] args) { }
	}
	internal class PathResolvingFileSystem : StorageFileSystem {
		public PathResolvingFileSystem(params object[] args) { }
	}
	internal class SftpFileSystem {
		public SftpFileSystem(params object[] args) { }
	}
	internal class UriHelper {
		public static dynamic ParseDefault(object p0, object p1) { throw new NotSupportedException("UriHelper.ParseDefault is not here."); }
		public static dynamic Normalize(object p0) { throw new NotSupportedException("UriHelper.Normalize is not here."); }
		public static dynamic SetRemotePath(object p0, object p1) { throw new NotSupportedException("UriHelper.SetRemotePath is not here."); }
		public static dynamic SetRemoteFile(object p0, object p1) { throw new NotSupportedException("UriHelper.SetRemoteFile is not here."); }
		public static dynamic NormalizePath(object p0) { throw new NotSupportedException("UriHelper.NormalizePath is not here."); }
	}
	internal class Utils {
		public static dynamic IsNullOrEmpty(object p0) { throw new NotSupportedException("Utils.IsNullOrEmpty is not here."); }
		public static dynamic CopyProperties(object p0, object p1, object p2) { throw new NotSupportedException("Utils.CopyProperties is not here."); }
		public static dynamic FirstNonEmpty(object p0, object p1) { throw new NotSupportedException("Utils.FirstNonEmpty is not here."); }
		public static dynamic UrlDecode(object p0) { throw new NotSupportedException("Utils.UrlDecode is not here."); }
		public static dynamic ValidateUrl(object p0) { throw new NotSupportedException("Utils.ValidateUrl is not here."); }
		public static dynamic Split(object p0, object p1, object p2, object p3) { throw new NotSupportedException("Utils.Split is not here."); }
		public static dynamic Join(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("Utils.Join is not here."); }
		public static dynamic EndsWith(object p0, object p1, object p2) { throw new NotSupportedException("Utils.EndsWith is not here."); }
	}
	internal class StorageHelper {
		public static dynamic SetEndpointHint(object p0, object p1) { throw new NotSupportedException("StorageHelper.SetEndpointHint is not here."); }
		public static dynamic ApplyAzureAuthProperties(object p0, object p1) { throw new NotSupportedException("StorageHelper.ApplyAzureAuthProperties is not here."); }
		public static dynamic ApplyS3CompatibleProperties(object p0, object p1, object p2) { throw new NotSupportedException("StorageHelper.ApplyS3CompatibleProperties is not here."); }
		public static dynamic SetEndpointHint(object p0, object p1, object p2) { throw new NotSupportedException("StorageHelper.SetEndpointHint is not here."); }
		public static dynamic NormalizeAbsolutePath(object p0) { throw new NotSupportedException("StorageHelper.NormalizeAbsolutePath is not here."); }
		public static dynamic IsChunkingEnabled(object p0) { throw new NotSupportedException("StorageHelper.IsChunkingEnabled is not here."); }
		public static dynamic GetLocalPath(object p0) { throw new NotSupportedException("StorageHelper.GetLocalPath is not here."); }
		public static dynamic GetBucketUri(object p0) { throw new NotSupportedException("StorageHelper.GetBucketUri is not here."); }
	}
	internal class SharePointRestFileSystem {
		public SharePointRestFileSystem(params object[] args) { }

		internal sealed class AuthorizationUrlRequest {
		}

		internal sealed class AccessTokenRequest {
		}
	}
	internal class AdlsAuthorizationUrlRequest {
	}
	internal class AdlsAccessTokenRequest {
	}
	internal class RegexPattern {
		public RegexPattern(params object[] args) { }
		public dynamic IsMatch(object p0) { throw new NotSupportedException("RegexPattern.IsMatch is not here."); }
		public dynamic Match(object p0) { throw new NotSupportedException("RegexPattern.Match is not here."); }
	}
	internal class RegexMatch {
		public dynamic Group(object p0) { throw new NotSupportedException("RegexMatch.Group is not here."); }
	}
	internal class BlobTierFileSystem {
		public BlobTierFileSystem(params object[] args) { }
	}
	internal class AzureBlobFileSystem {
		public AzureBlobFileSystem(params object[] args) { }
	}
	internal class AzureFilesFileSystem {
		public AzureFilesFileSystem(params object[] args) { }
	}
	internal class BoxProperties {
		public static dynamic Apply(object p0, object p1) { throw new NotSupportedException("BoxProperties.Apply is not here."); }
	}
	internal class BoxFileSystem {
		public BoxFileSystem(params object[] args) { }
	}
	internal class BoxAuthorizationUrlRequest {
	}
	internal class BoxAccessTokenRequest {
	}
	internal class BoxRefreshTokenRequest {
	}
	internal class OAuthSupport {
		public static dynamic ApplyDefaults(object p0) { throw new NotSupportedException("OAuthSupport.ApplyDefaults is not here."); }

		/// <summary>The flow of a storage that signs in without OAuth.</summary>
		internal sealed class NoneFlow : IOAuthFlow {
		}
	}

	internal static class Defaults<T> {
		public static dynamic ajp { get { throw new NotSupportedException("Defaults.ajp is not here."); } }
	}
	internal class DropboxProperties {
		public dynamic Apply(object p0, object p1, object p2) { throw new NotSupportedException("DropboxProperties.Apply is not here."); }
	}
	internal class HierarchicalFileSystem : StorageFileSystem {
		public HierarchicalFileSystem(params object[] args) { }
	}
	internal class DropboxFileSystem {
		public DropboxFileSystem(params object[] args) { }
	}
	internal class DropboxAuthorizationUrlRequest {
	}
	internal class DropboxAccessTokenRequest {
	}
	internal class DropboxRefreshTokenRequest {
	}
	internal class Errors {
		public static dynamic Create(object p0, object p1) { throw new NotSupportedException("Errors.Create is not here."); }
		public static dynamic Create(object p0, object p1, object p2) { throw new NotSupportedException("Errors.Create is not here."); }
	}
	internal class ParsedUri {
		public ParsedUri(params object[] args) { }
		public dynamic GetScheme(params object[] args) { throw new NotSupportedException("ParsedUri.GetScheme is not here."); }
		public dynamic GetHost(params object[] args) { throw new NotSupportedException("ParsedUri.GetHost is not here."); }
		public dynamic GetPort(params object[] args) { throw new NotSupportedException("ParsedUri.GetPort is not here."); }
		public dynamic GetPath(params object[] args) { throw new NotSupportedException("ParsedUri.GetPath is not here."); }
	}
	internal class FtpFileSystem {
		public FtpFileSystem(params object[] args) { }
	}
	internal class GoogleCloudProperties {
		public static dynamic Apply(object p0, object p1, object p2) { throw new NotSupportedException("GoogleCloudProperties.Apply is not here."); }
	}
	internal class ChunkedUploadFileSystem {
		public ChunkedUploadFileSystem(params object[] args) { }
	}
	internal class GoogleCloudStorageFileSystem {
		public GoogleCloudStorageFileSystem(params object[] args) { }
	}
	internal class GoogleAuthorizationUrlRequest {
	}
	internal class GoogleAccessTokenRequest {
	}
	internal class GoogleDriveProperties {
		public static dynamic Apply(object p0, object p1) { throw new NotSupportedException("GoogleDriveProperties.Apply is not here."); }
	}
	internal class GoogleDriveFileSystem : StorageFileSystem {
		public GoogleDriveFileSystem(params object[] args) { }
	}
	internal class HttpFileSystem : StorageFileSystem {
		public HttpFileSystem(params object[] args) { }
	}
	internal class IbmObjectStorageFileSystem : StorageFileSystem {
		public IbmObjectStorageFileSystem(params object[] args) { }
	}
	internal class IbmProperties {
		public dynamic Apply(object p0, object p1, object p2) { throw new NotSupportedException("IbmProperties.Apply is not here."); }
	}
	internal class IbmTokenRequest {
	}
	internal class LocalFileSystem {
		public LocalFileSystem(params object[] args) { }
	}
	internal class OneDriveFileSystem {
		public OneDriveFileSystem(params object[] args) { }
	}
	internal class MicrosoftAuthorizationUrlRequest {
	}
	internal class MicrosoftAccessTokenRequest {
	}
	internal class Strings {
		public static dynamic Substring(object p0, object p1) { throw new NotSupportedException("Strings.Substring is not here."); }
		public static dynamic Substring(object p0, object p1, object p2) { throw new NotSupportedException("Strings.Substring is not here."); }
	}
	internal class AdlsGen2FileSystem {
		public AdlsGen2FileSystem(params object[] args) { }
	}
	internal class AwsRegionResolver {
		public static dynamic Resolve(object p0, object p1) { throw new NotSupportedException("AwsRegionResolver.Resolve is not here."); }
	}
	internal class IConnectionSettings {
	}
	internal class RegionNames {
		public static dynamic Normalize(object p0) { throw new NotSupportedException("RegionNames.Normalize is not here."); }
	}
	internal class AuthSchemes {
		public static dynamic GetScheme(object p0) { throw new NotSupportedException("AuthSchemes.GetScheme is not here."); }
		public static dynamic ApplySsoProperties(object p0, object p1) { throw new NotSupportedException("AuthSchemes.ApplySsoProperties is not here."); }
	}
	internal class S3FileSystem : StorageFileSystem {
		public S3FileSystem(params object[] args) { }
	}
	internal class OidcAuthorizationUrlRequest {
	}
	internal class AwsAuthorizationUrlRequest {
	}
	internal class OidcAccessTokenRequest {
	}
	internal class AwsAccessTokenRequest {
		public AwsAccessTokenRequest(params object[] args) { }
	}
	internal class OidcRefreshTokenRequest {
	}
	internal class VF {
		public static dynamic d(object p0, object p1) { throw new NotSupportedException("VF.d is not here."); }
	}
	internal static partial class TextUtil {
		public static dynamic HB(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.HB is not here."); }
		public static dynamic hC(object p0) { throw new NotSupportedException("TextUtil.hC is not here."); }
		/// <summary>The parts as a list.</summary>
		public static jjh<string> he(string[] parts) {
			return new jjh<string>(parts);
		}
		public static dynamic hp(object p0) { throw new NotSupportedException("TextUtil.hp is not here."); }
		/// <summary>Whether the text starts with a prefix (case ignored when asked).</summary>
		public static bool Ep(string text, string prefix, bool ignoreCase) {
			return text != null && text.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}
		public static dynamic jr(object p0) { throw new NotSupportedException("TextUtil.jr is not here."); }
		/// <summary>An error's message.</summary>
		public static string rY(Exception error) {
			return error.Message;
		}
		public static dynamic JN(object p0, object p1) { throw new NotSupportedException("TextUtil.JN is not here."); }
		/// <summary>Whether the text starts with the pattern ("%" in it standing for any characters; case ignored).</summary>
		public static bool bK(string pattern, string text) {
			string expression = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*");
			return System.Text.RegularExpressions.Regex.IsMatch(text, expression, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}
		/// <summary>A name no name in the set has yet (the name, else it with a number after it), which is added to the set.</summary>
		public static string c(HashSet<string> used, string name, bool ignoreCase) {
			string unique = name;
			for (int number = 1; used.Contains(ignoreCase ? unique.ToLowerInvariant() : unique); number++) {
				unique = name + number;
			}
			used.Add(ignoreCase ? unique.ToLowerInvariant() : unique);
			return unique;
		}
		public static dynamic Ew(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.Ew is not here."); }
		public static dynamic bd(object p0, object p1) { throw new NotSupportedException("TextUtil.bd is not here."); }
		public static dynamic hm(object p0) { throw new NotSupportedException("TextUtil.hm is not here."); }
		public static dynamic rv(object p0) { throw new NotSupportedException("TextUtil.rv is not here."); }
		public static dynamic fj(object p0) { throw new NotSupportedException("TextUtil.fj is not here."); }
		public static dynamic jg(object p0) { throw new NotSupportedException("TextUtil.jg is not here."); }
		public static dynamic Ef(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.Ef is not here."); }
		public static dynamic jt(object p0) { throw new NotSupportedException("TextUtil.jt is not here."); }
		public static dynamic Jv(object p0, object p1) { throw new NotSupportedException("TextUtil.Jv is not here."); }
		public static dynamic Es(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.Es is not here."); }
		public static dynamic Eu(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.Eu is not here."); }
		public static dynamic fC(object p0) { throw new NotSupportedException("TextUtil.fC is not here."); }
		public static dynamic fv(object p0) { throw new NotSupportedException("TextUtil.fv is not here."); }
		public static dynamic ED(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.ED is not here."); }
		public static dynamic jq(object p0) { throw new NotSupportedException("TextUtil.jq is not here."); }
		public static dynamic ha(object p0) { throw new NotSupportedException("TextUtil.ha is not here."); }
		public static dynamic bX(object p0, object p1) { throw new NotSupportedException("TextUtil.bX is not here."); }
		public static dynamic fm(object p0) { throw new NotSupportedException("TextUtil.fm is not here."); }
		public static dynamic bq(object p0, object p1) { throw new NotSupportedException("TextUtil.bq is not here."); }
		public static dynamic jh(object p0) { throw new NotSupportedException("TextUtil.jh is not here."); }
		public static dynamic jj(object p0) { throw new NotSupportedException("TextUtil.jj is not here."); }
		public static dynamic jW(object p0) { throw new NotSupportedException("TextUtil.jW is not here."); }
		public static dynamic i(params object[] args) { throw new NotSupportedException("TextUtil.i is not here."); }
		public static dynamic bu(object p0, object p1) { throw new NotSupportedException("TextUtil.bu is not here."); }
		public static dynamic m(object p0, object p1, object p2, object p3, object p4, object p5) { throw new NotSupportedException("TextUtil.m is not here."); }
		public static dynamic hB(object p0) { throw new NotSupportedException("TextUtil.hB is not here."); }
		public static dynamic O(object p0, object p1, object p2, object p3) { throw new NotSupportedException("TextUtil.O is not here."); }
		public static dynamic EO(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.EO is not here."); }
		public static dynamic q(object p0, object p1) { throw new NotSupportedException("TextUtil.q is not here."); }
		public static dynamic bT(object p0, object p1) { throw new NotSupportedException("TextUtil.bT is not here."); }
		public static dynamic rt(object p0) { throw new NotSupportedException("TextUtil.rt is not here."); }
		public static dynamic hY(object p0) { throw new NotSupportedException("TextUtil.hY is not here."); }
		public static dynamic bb(object p0, object p1) { throw new NotSupportedException("TextUtil.bb is not here."); }
		public static dynamic rp(object p0) { throw new NotSupportedException("TextUtil.rp is not here."); }
		public static dynamic JO(object p0, object p1) { throw new NotSupportedException("TextUtil.JO is not here."); }
		public static dynamic q(params object[] args) { throw new NotSupportedException("TextUtil.q is not here."); }
		public static dynamic rN(object p0) { throw new NotSupportedException("TextUtil.rN is not here."); }
		public static dynamic hf(object p0) { throw new NotSupportedException("TextUtil.hf is not here."); }
		public static dynamic Hp(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.Hp is not here."); }
		public static dynamic Hp(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("TextUtil.Hp is not here."); }
		public static dynamic aM(object p0, object p1) { throw new NotSupportedException("TextUtil.aM is not here."); }
		public static dynamic ai(object p0, object p1) { throw new NotSupportedException("TextUtil.ai is not here."); }
		public static dynamic q(object p0) { throw new NotSupportedException("TextUtil.q is not here."); }
		public static dynamic S(object p0) { throw new NotSupportedException("TextUtil.S is not here."); }
		public static dynamic fN(object p0) { throw new NotSupportedException("TextUtil.fN is not here."); }
		public static dynamic bO(object p0, object p1) { throw new NotSupportedException("TextUtil.bO is not here."); }
		public static dynamic EQ(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.EQ is not here."); }
		public static dynamic P(object p0, object p1, object p2, object p3) { throw new NotSupportedException("TextUtil.P is not here."); }
		public static dynamic fo(object p0) { throw new NotSupportedException("TextUtil.fo is not here."); }
		public static dynamic c(object p0, object p1, object p2, object p3) { throw new NotSupportedException("TextUtil.c is not here."); }
		public static dynamic aH(object p0, object p1) { throw new NotSupportedException("TextUtil.aH is not here."); }
		public static dynamic rq(object p0) { throw new NotSupportedException("TextUtil.rq is not here."); }
		public static dynamic JF(object p0, object p1) { throw new NotSupportedException("TextUtil.JF is not here."); }
		public static dynamic HG(object p0, object p1, object p2) { throw new NotSupportedException("TextUtil.HG is not here."); }
		public static dynamic O(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("TextUtil.O is not here."); }
	}
	internal class jhD {
		public dynamic k(params object[] args) { throw new NotSupportedException("jhD.k is not here."); }
		public dynamic c(object p0, object p1) { throw new NotSupportedException("jhD.c is not here."); }
	}
	internal class jhI {
		public jhI(params object[] args) { }
		public dynamic k(params object[] args) { throw new NotSupportedException("jhI.k is not here."); }
	}
	internal class jhC {
		public dynamic i { get; set; }
		public dynamic T { get; set; }
	}
	/// <summary>The product's information by key, as the provider factory reads it: ProductInfo holds it.</summary>
	internal static class xQF {
		public static string O(string key) {
			return ProductInfo.GetInfo(key);
		}
	}
	internal class yMM {
	}
	internal class Gjx {
	}
	internal class yzC {
	}
	internal class QOu : OperationContext {
		public QOu(params object[] args) : base(new NamedValues(), new System.Collections.Generic.Dictionary<string, object>(), row => { }) { }
	}
	internal class GjG {
		public static dynamic w(object p0, object p1) { throw new NotSupportedException("GjG.w is not here."); }
		public static dynamic y(object p0, object p1) { throw new NotSupportedException("GjG.y is not here."); }
		public static dynamic q(object p0, object p1) { throw new NotSupportedException("GjG.q is not here."); }
		public static dynamic x { get { throw new NotSupportedException("GjG.x is not here."); } }
		public static dynamic y(object p0) { throw new NotSupportedException("GjG.y is not here."); }
		public static dynamic B(object p0) { throw new NotSupportedException("GjG.B is not here."); }
		public static dynamic u(object p0, object p1) { throw new NotSupportedException("GjG.u is not here."); }
	}
	/// <summary>The request operation that ListItemOperationBase runs through its context (DX): it is in no part, so it is refused.</summary>
	internal class GAA : IOperation {
		public void sC(OperationContext context) {
			throw new NotSupportedException("The cloud request operation is not available in this provider.");
		}
	}
	internal class QFx {
		public dynamic S(object p0) { throw new NotSupportedException("QFx.S is not here."); }
		public dynamic q(object p0) { throw new NotSupportedException("QFx.q is not here."); }
	}
	internal class Qnn : NamedValues {
		public dynamic x(params object[] args) { throw new NotSupportedException("Qnn.x is not here."); }
	}
	internal partial class QzS {
		public static dynamic P(object p0, object p1, object p2) { throw new NotSupportedException("QzS.P is not here."); }
		public static dynamic i(object p0, object p1) { throw new NotSupportedException("QzS.i is not here."); }
		/// <summary>Whether two texts are the same (either may be null).</summary>
		public static bool w(string a, string b) {
			return string.Equals(a, b);
		}
		public static dynamic v(object p0, object p1, object p2) { throw new NotSupportedException("QzS.v is not here."); }
		public static dynamic P(object p0, object p1) { throw new NotSupportedException("QzS.P is not here."); }
	}
	internal class Tr {
		public static dynamic P(object p0, object p1, object p2) { throw new NotSupportedException("Tr.P is not here."); }
	}
	internal class jyL {
		public dynamic z(object p0) { throw new NotSupportedException("jyL.z is not here."); }
		public dynamic M(object p0, object p1) { throw new NotSupportedException("jyL.M is not here."); }
		public dynamic P(object p0, object p1) { throw new NotSupportedException("jyL.P is not here."); }
		public dynamic RA(object p0) { throw new NotSupportedException("jyL.RA is not here."); }
	}
	internal class GetAccessTokenOperation {
	}
	internal partial class ynE {
		public static dynamic u(object p0) { throw new NotSupportedException("ynE.u is not here."); }
		public static dynamic P(object p0, object p1, object p2) { throw new NotSupportedException("ynE.P is not here."); }
		public static dynamic t(object p0, object p1) { throw new NotSupportedException("ynE.t is not here."); }
	}
	internal class GetUserAuthorizationUrlOperation {
	}
	internal class VS {
		public static dynamic t { get { throw new NotSupportedException("VS.t is not here."); } }
		public static dynamic bky { get { throw new NotSupportedException("VS.bky is not here."); } }
	}
	internal partial class yMI {
		public static dynamic e(object p0) { throw new NotSupportedException("yMI.e is not here."); }
		public static dynamic a(object p0, object p1) { throw new NotSupportedException("yMI.a is not here."); }
		public static dynamic R(object p0, object p1) { throw new NotSupportedException("yMI.R is not here."); }
		public static dynamic d(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yMI.d is not here."); }
		public static dynamic i(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yMI.i is not here."); }
		public static dynamic P(object p0, object p1) { throw new NotSupportedException("yMI.P is not here."); }
		public static dynamic M(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("yMI.M is not here."); }
		public static dynamic x(object p0, object p1, object p2) { throw new NotSupportedException("yMI.x is not here."); }
		public static dynamic L(object p0, object p1) { throw new NotSupportedException("yMI.L is not here."); }
		public static dynamic c(object p0, object p1, object p2) { throw new NotSupportedException("yMI.c is not here."); }
		public static dynamic q(object p0, object p1) { throw new NotSupportedException("yMI.q is not here."); }
		public static dynamic d(object p0) { throw new NotSupportedException("yMI.d is not here."); }
		public static dynamic M(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yMI.M is not here."); }
	}
	internal class QzO {
		public dynamic L(params object[] args) { throw new NotSupportedException("QzO.L is not here."); }
	}
	internal class lvu {
		public static dynamic Compare(object p0, object p1) { throw new NotSupportedException("lvu.Compare is not here."); }
	}
	internal class QIE {
		public static dynamic H(object p0, object p1, object p2) { throw new NotSupportedException("QIE.H is not here."); }
	}
	internal partial class TO : LO {
		public TO(params object[] args) { }
	}
	internal partial class QzQ {
	}
	internal class Kx {
		/// <summary>The column name of a path below a row ("a/b" as "a.b" with "." the path delimiter).</summary>
		public static string g(string path, char delimiter) {
			return path.Replace('/', delimiter);
		}
	}
	internal partial class TB {
		public dynamic u { get; set; }
	}
	internal class QPC {
		public static dynamic j { get { throw new NotSupportedException("QPC.j is not here."); } }
		public dynamic d(object p0) { throw new NotSupportedException("QPC.d is not here."); }
	}
	internal class ywF {
	}
	internal class QIM {
		/// <summary>A setting of the runtime that JsonProviderSetup makes as it starts (10, true); nothing here reads it.</summary>
		public static void a(int value, bool flag) { }
	}
	internal class PushPageTokenOperation {
	}
	internal class SleepOperation {
	}
	internal class RefreshOAuthOperation {
	}
	internal class ListFilesOperation {
	}
	internal interface Gz {
		dynamic N(object p0);
	}
	internal class QIr {
		public static dynamic M(object p0) { throw new NotSupportedException("QIr.M is not here."); }
	}
	internal class Ex {
		public dynamic IY(object p0, object p1) { throw new NotSupportedException("Ex.IY is not here."); }
		public dynamic oQ(object p0) { throw new NotSupportedException("Ex.oQ is not here."); }
	}
	internal class GyI {
		public static dynamic N(object p0, object p1) { throw new NotSupportedException("GyI.N is not here."); }
	}
	internal class jSI {
		public jSI(params object[] args) { }
		public dynamic k(object p0) { throw new NotSupportedException("jSI.k is not here."); }
	}
	internal class KI {
		public static dynamic k(object p0, object p1, object p2) { throw new NotSupportedException("KI.k is not here."); }
		public static dynamic x(object p0, object p1, object p2, object p3) { throw new NotSupportedException("KI.x is not here."); }
		public static dynamic k(object p0, object p1) { throw new NotSupportedException("KI.k is not here."); }
	}
	internal class Krx : Exception {
		public Krx(params object[] args) { }
	}
	internal class LMP {
		public dynamic EDK(object p0) { throw new NotSupportedException("LMP.EDK is not here."); }
		public dynamic J(object p0) { throw new NotSupportedException("LMP.J is not here."); }
		public dynamic u(object p0) { throw new NotSupportedException("LMP.u is not here."); }
		public dynamic w(object p0) { throw new NotSupportedException("LMP.w is not here."); }
		public dynamic HI(params object[] args) { throw new NotSupportedException("LMP.HI is not here."); }
		public dynamic e(params object[] args) { throw new NotSupportedException("LMP.e is not here."); }
		public dynamic O(object p0, object p1) { throw new NotSupportedException("LMP.O is not here."); }
	}
	internal class wS {
		public wS(params object[] args) { }
		public dynamic H(params object[] args) { throw new NotSupportedException("wS.H is not here."); }
		public dynamic B(params object[] args) { throw new NotSupportedException("wS.B is not here."); }
		public dynamic S(params object[] args) { throw new NotSupportedException("wS.S is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("wS.t is not here."); }
		public dynamic u(params object[] args) { throw new NotSupportedException("wS.u is not here."); }
		public dynamic i(params object[] args) { throw new NotSupportedException("wS.i is not here."); }
	}
	internal class yBA {
		public static dynamic H(object p0, object p1) { throw new NotSupportedException("yBA.H is not here."); }
		public static dynamic k(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yBA.k is not here."); }
		public static dynamic v(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yBA.v is not here."); }
	}
	internal class xQT {
		public dynamic jO(object p0) { throw new NotSupportedException("xQT.jO is not here."); }
		public dynamic jN(object p0) { throw new NotSupportedException("xQT.jN is not here."); }
		public dynamic jH(object p0) { throw new NotSupportedException("xQT.jH is not here."); }
		public dynamic WF(params object[] args) { throw new NotSupportedException("xQT.WF is not here."); }
		public dynamic M(params object[] args) { throw new NotSupportedException("xQT.M is not here."); }
		public xQT(params object[] args) { }
		public dynamic i(params object[] args) { throw new NotSupportedException("xQT.i is not here."); }
		public dynamic v(params object[] args) { throw new NotSupportedException("xQT.v is not here."); }
		public dynamic jP(object p0) { throw new NotSupportedException("xQT.jP is not here."); }
		public dynamic i(object p0) { throw new NotSupportedException("xQT.i is not here."); }
		public dynamic P(object p0) { throw new NotSupportedException("xQT.P is not here."); }
	}
	internal class QF {
		public dynamic P(object p0, object p1) { throw new NotSupportedException("QF.P is not here."); }
	}
	internal class Gyj : GQM {
		public Gyj(params object[] args) { }
	}
	internal class Gyy : GQM {
		public Gyy(params object[] args) { }
	}
	internal class QzK {
		public QzK(params object[] args) { }
		public dynamic u(params object[] args) { throw new NotSupportedException("QzK.u is not here."); }
		public dynamic M(params object[] args) { throw new NotSupportedException("QzK.M is not here."); }
	}
	internal class GyQ {
		public GyQ(params object[] args) { }
		public static dynamic M(object p0, object p1) { throw new NotSupportedException("GyQ.M is not here."); }
		public dynamic H(object p0) { throw new NotSupportedException("GyQ.H is not here."); }
		public dynamic H(object p0, object p1, object p2) { throw new NotSupportedException("GyQ.H is not here."); }
		public dynamic u(object p0, object p1) { throw new NotSupportedException("GyQ.u is not here."); }
	}
	internal class yxu : yjy {
	}
	internal class yxP : yjy {
	}
	internal class GyG {
		public static dynamic k(object p0, object p1, object p2) { throw new NotSupportedException("GyG.k is not here."); }
		public static dynamic x(object p0, object p1, object p2, object p3) { throw new NotSupportedException("GyG.x is not here."); }
	}
	internal class jSM {
		public jSM(params object[] args) { }
		public dynamic x { get; set; }
	}
	internal class PP {
		public PP(params object[] args) { }
	}
	internal class ct {
		public dynamic jH(object p0) { throw new NotSupportedException("ct.jH is not here."); }
	}
	internal class KG {
		public KG(params object[] args) { }
		public dynamic d(object p0, object p1, object p2) { throw new NotSupportedException("KG.d is not here."); }
	}
	internal class GyP {
		public GyP(params object[] args) { }
		public dynamic v(object p0) { throw new NotSupportedException("GyP.v is not here."); }
		public dynamic L(object p0) { throw new NotSupportedException("GyP.L is not here."); }
		public dynamic u(object p0, object p1) { throw new NotSupportedException("GyP.u is not here."); }
		public dynamic k(object p0, object p1, object p2) { throw new NotSupportedException("GyP.k is not here."); }
		public dynamic F(params object[] args) { throw new NotSupportedException("GyP.F is not here."); }
	}
	internal class Gh {
		public static dynamic P { get { throw new NotSupportedException("Gh.P is not here."); } }
		public static dynamic c { get { throw new NotSupportedException("Gh.c is not here."); } }
		public static dynamic v { get { throw new NotSupportedException("Gh.v is not here."); } }
		public static dynamic q { get { throw new NotSupportedException("Gh.q is not here."); } }
		public static dynamic L { get { throw new NotSupportedException("Gh.L is not here."); } }
	}
	internal class ynF {
		public static dynamic L(object p0, object p1) { throw new NotSupportedException("ynF.L is not here."); }
		public static dynamic P(object p0) { throw new NotSupportedException("ynF.P is not here."); }
		public static dynamic v(object p0, object p1) { throw new NotSupportedException("ynF.v is not here."); }
		public static dynamic M(object p0, object p1) { throw new NotSupportedException("ynF.M is not here."); }
		public static dynamic i(object p0) { throw new NotSupportedException("ynF.i is not here."); }
	}
	internal class ywz {
		public static dynamic dfb { get { throw new NotSupportedException("ywz.dfb is not here."); } }
		public static dynamic B(object p0) { throw new NotSupportedException("ywz.B is not here."); }
		public static dynamic c(object p0) { throw new NotSupportedException("ywz.c is not here."); }
		public static dynamic R(object p0) { throw new NotSupportedException("ywz.R is not here."); }
		public static dynamic g(object p0, object p1, object p2, object p3) { throw new NotSupportedException("ywz.g is not here."); }
	}
	internal class yVS {
		public yVS(params object[] args) { }
	}
	internal class yuC {
		public static dynamic w(object p0, object p1) { throw new NotSupportedException("yuC.w is not here."); }
		public static dynamic y(object p0) { throw new NotSupportedException("yuC.y is not here."); }
		public static dynamic u(object p0, object p1) { throw new NotSupportedException("yuC.u is not here."); }
		public static dynamic i(object p0) { throw new NotSupportedException("yuC.i is not here."); }
	}
	internal class ynu {
		public ynu(params object[] args) { }
	}
	internal class jxE {
	}
	internal class GLz {
		public static dynamic dzu { get { throw new NotSupportedException("GLz.dzu is not here."); } }
	}
	internal class Qzn : QVS {
		public Qzn(params object[] args) { }
	}
	internal class QzF : QVS {
		public QzF(params object[] args) { }
	}
	internal class Z {
	}
	internal class VP {
	}
	internal class VV {
	}
	internal class lvb {
	}
	internal class Vk {
	}
	internal class Vg {
	}
	internal class VC {
	}
	internal class Vn {
	}
	internal class Ve {
	}
	internal class Vt {
	}
	internal class VD {
	}
	internal class lve {
	}
	internal class Vo {
	}
	internal class VL {
	}
	internal class VJ {
	}
	internal class Vy {
	}
	internal class Vq {
	}
	internal class X {
	}
	internal class P {
	}
	internal class Vh {
	}
	internal class lvf {
	}
	internal class VZ {
	}
	internal class lvg {
	}
	internal class V {
	}
	internal class FP {
	}
	internal class FV {
	}
	internal class Fk {
	}
	internal class FF {
	}
	internal class FI {
	}
	internal class FU {
	}
	internal class FM {
	}
	internal class lvh {
	}
	internal class FC {
	}
	internal class Fr {
	}
	internal class lvj {
	}
	internal class Fb {
	}
	internal class Fx {
	}
	internal class IP {
	}
	internal class F {
	}
	internal class IV {
	}
	internal class Ik {
	}
	internal class IF {
	}
	internal class IU {
	}
	internal class IM {
	}
	internal class Ig {
	}
	internal class IC {
	}
	internal class Iw {
	}
	internal class H {
	}
	internal class I {
	}
	internal class In {
	}
	internal class B {
	}
	internal class Ie {
	}
	internal class It {
	}
	internal class Io {
	}
	internal class IL {
	}
	internal class Ir {
	}
	internal class Ia {
	}
	internal class Ib {
	}
	internal class U {
	}
	internal class Iq {
	}
	internal class Ih {
	}
	internal class IZ {
	}
	internal class UP {
	}
	internal class UV {
	}
	internal class Uk {
	}
	internal class UF {
	}
	internal class UI {
	}
	internal class UM {
	}
	internal class M {
	}
	internal class lvq {
	}
	internal class Ug {
	}
	internal class UC {
	}
	internal class Uw {
	}
	internal class lvs {
	}
	internal class Un {
	}
	internal class lvt {
	}
	internal class Ut {
	}
	internal class C {
	}
	internal class D {
	}
	internal class L {
	}
	internal class luz {
	}
	internal class lva {
	}
	internal class J {
	}
	internal class Vr {
	}
	internal class R {
	}
	internal class Va {
	}
	internal class Vb {
	}
	internal class Vs {
	}
	internal class Fg {
	}
	internal class Fe {
	}
	internal class Fa {
	}
	internal class FJ {
	}
	internal class Fy {
	}
	internal class Fs {
	}
	internal class Fq {
	}
	internal class Fh {
	}
	internal class FZ {
	}
	internal class Ix {
	}
	internal class IJ {
	}
	internal class Iy {
	}
	internal class Is {
	}
	internal class UU {
	}
	internal class Ue {
	}
	internal class UD {
	}
	internal class GQy {
		public static dynamic H(object p0, object p1) { throw new NotSupportedException("GQy.H is not here."); }
		public static dynamic a(object p0, object p1) { throw new NotSupportedException("GQy.a is not here."); }
		public static dynamic M(object p0, object p1, object p2) { throw new NotSupportedException("GQy.M is not here."); }
		public static dynamic y(object p0, object p1) { throw new NotSupportedException("GQy.y is not here."); }
		public static dynamic k(object p0, object p1, object p2) { throw new NotSupportedException("GQy.k is not here."); }
		public static dynamic u(object p0, object p1) { throw new NotSupportedException("GQy.u is not here."); }
	}
	internal class QrG {
		public dynamic bA(object p0) { throw new NotSupportedException("QrG.bA is not here."); }
	}
	internal class GQu {
		public GQu(params object[] args) { }
		public dynamic g(object p0) { throw new NotSupportedException("GQu.g is not here."); }
		public dynamic kM(object p0) { throw new NotSupportedException("GQu.kM is not here."); }
		public dynamic x(object p0) { throw new NotSupportedException("GQu.x is not here."); }
		public dynamic kU(object p0) { throw new NotSupportedException("GQu.kU is not here."); }
		public dynamic q(object p0) { throw new NotSupportedException("GQu.q is not here."); }
		public dynamic e(object p0) { throw new NotSupportedException("GQu.e is not here."); }
		public dynamic x(object p0, object p1) { throw new NotSupportedException("GQu.x is not here."); }
	}
	internal class yuQ {
		public static dynamic CLAIMSPLUS { get { throw new NotSupportedException("yuQ.CLAIMSPLUS is not here."); } }
		public static dynamic INGRESS { get { throw new NotSupportedException("yuQ.INGRESS is not here."); } }
		public static dynamic OKTA { get { throw new NotSupportedException("yuQ.OKTA is not here."); } }
		public static dynamic CENTRIFY { get { throw new NotSupportedException("yuQ.CENTRIFY is not here."); } }
		public static dynamic NONE { get { throw new NotSupportedException("yuQ.NONE is not here."); } }
	}
	internal class ywn {
		public static dynamic sV(object p0) { throw new NotSupportedException("ywn.sV is not here."); }
		public static dynamic sW(object p0) { throw new NotSupportedException("ywn.sW is not here."); }
		public static dynamic sW(object p0, object p1) { throw new NotSupportedException("ywn.sW is not here."); }
	}
	internal class yuG {
		public yuG(params object[] args) { }
		public dynamic Vl(object p0) { throw new NotSupportedException("yuG.Vl is not here."); }
	}
	internal class yuA {
		public yuA(params object[] args) { }
		public dynamic Vl(object p0) { throw new NotSupportedException("yuA.Vl is not here."); }
	}
	internal class yux {
		public yux(params object[] args) { }
		public dynamic Vl(object p0) { throw new NotSupportedException("yux.Vl is not here."); }
	}
	internal class QE {
		public dynamic P(object p0, object p1) { throw new NotSupportedException("QE.P is not here."); }
		public dynamic c(object p0) { throw new NotSupportedException("QE.c is not here."); }
	}
	internal class yFE {
		internal delegate void kl();

		/// <summary>Runs the call.</summary>
		public static void H(object context, kl call) {
			call();
		}
	}
	internal class jVy {
		public jVy(params object[] args) { }
		public dynamic k(object p0) { throw new NotSupportedException("jVy.k is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("jVy.d is not here."); }
		public dynamic k(params object[] args) { throw new NotSupportedException("jVy.k is not here."); }
	}
	internal class QMF {
		public static dynamic P(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("QMF.P is not here."); }
	}
	internal class Lny : Exception {
	}
	internal class wV {
		public static dynamic w(object p0, object p1) { throw new NotSupportedException("wV.w is not here."); }
		public static dynamic H(object p0, object p1) { throw new NotSupportedException("wV.H is not here."); }
	}
	internal class LEB {
		public dynamic SD(object p0) { throw new NotSupportedException("LEB.SD is not here."); }
		public dynamic Sv(object p0) { throw new NotSupportedException("LEB.Sv is not here."); }
		public dynamic u(object p0) { throw new NotSupportedException("LEB.u is not here."); }
		public dynamic Sh(object p0) { throw new NotSupportedException("LEB.Sh is not here."); }
		public dynamic lZW(object p0) { throw new NotSupportedException("LEB.lZW is not here."); }
		public dynamic Ue(params object[] args) { throw new NotSupportedException("LEB.Ue is not here."); }
		public dynamic iZ(params object[] args) { throw new NotSupportedException("LEB.iZ is not here."); }
	}
	internal class xAy {
		public dynamic F(object p0) { throw new NotSupportedException("xAy.F is not here."); }
		public dynamic O(object p0) { throw new NotSupportedException("xAy.O is not here."); }
		public dynamic jF(object p0) { throw new NotSupportedException("xAy.jF is not here."); }
		public dynamic EGf(object p0) { throw new NotSupportedException("xAy.EGf is not here."); }
		public dynamic cR(params object[] args) { throw new NotSupportedException("xAy.cR is not here."); }
		public dynamic HB(params object[] args) { throw new NotSupportedException("xAy.HB is not here."); }
	}
	internal class LEA {
		public dynamic sK(object p0, object p1, object p2, object p3) { throw new NotSupportedException("LEA.sK is not here."); }
		public dynamic Nr(params object[] args) { throw new NotSupportedException("LEA.Nr is not here."); }
		public dynamic Nx(params object[] args) { throw new NotSupportedException("LEA.Nx is not here."); }
		public dynamic NU(params object[] args) { throw new NotSupportedException("LEA.NU is not here."); }
		public dynamic O(params object[] args) { throw new NotSupportedException("LEA.O is not here."); }
	}
	internal class wF {
		public static dynamic u(object p0) { throw new NotSupportedException("wF.u is not here."); }
		public dynamic P(params object[] args) { throw new NotSupportedException("wF.P is not here."); }
		public dynamic w(object p0) { throw new NotSupportedException("wF.w is not here."); }
		public dynamic u(object p0, object p1) { throw new NotSupportedException("wF.u is not here."); }
	}
	internal class DataConnectionProperties {
		public DataConnectionProperties(params object[] args) { }
	}
	internal interface Yx {
	}
	internal class wK {
		public dynamic J(object p0) { throw new NotSupportedException("wK.J is not here."); }
		public dynamic a(object p0, object p1, object p2) { throw new NotSupportedException("wK.a is not here."); }
		public static dynamic C { get { throw new NotSupportedException("wK.C is not here."); } }
	}
	internal partial class QME {
	}
	internal class QS {
		public QS(params object[] args) { }
		public static dynamic w(object p0, object p1) { throw new NotSupportedException("QS.w is not here."); }
		public dynamic y(object p0) { throw new NotSupportedException("QS.y is not here."); }
	}
	internal class Tu {
	}
	internal class ynA {
		public ynA(params object[] args) { }
		public dynamic t(object p0, object p1) { throw new NotSupportedException("ynA.t is not here."); }
	}
	internal class GOT {
		public static dynamic qM(object p0) { throw new NotSupportedException("GOT.qM is not here."); }
		public static dynamic qF(object p0) { throw new NotSupportedException("GOT.qF is not here."); }
		public static dynamic S(object p0) { throw new NotSupportedException("GOT.S is not here."); }
		public static dynamic x(object p0) { throw new NotSupportedException("GOT.x is not here."); }
		public static dynamic S(object p0, object p1) { throw new NotSupportedException("GOT.S is not here."); }
		public static dynamic qR(object p0) { throw new NotSupportedException("GOT.qR is not here."); }
		public static dynamic qI(object p0) { throw new NotSupportedException("GOT.qI is not here."); }
		public static dynamic M(object p0) { throw new NotSupportedException("GOT.M is not here."); }
		public static dynamic F(object p0) { throw new NotSupportedException("GOT.F is not here."); }
		public static dynamic qC(object p0) { throw new NotSupportedException("GOT.qC is not here."); }
		public static dynamic a(object p0) { throw new NotSupportedException("GOT.a is not here."); }
		public static dynamic V(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8) { throw new NotSupportedException("GOT.V is not here."); }
		public static dynamic q(object p0) { throw new NotSupportedException("GOT.q is not here."); }
		public static dynamic L(object p0) { throw new NotSupportedException("GOT.L is not here."); }
		public static dynamic d(object p0) { throw new NotSupportedException("GOT.d is not here."); }
		public static dynamic qU(object p0) { throw new NotSupportedException("GOT.qU is not here."); }
		public static dynamic R(object p0) { throw new NotSupportedException("GOT.R is not here."); }
		public static dynamic N(object p0, object p1, object p2) { throw new NotSupportedException("GOT.N is not here."); }
		public static dynamic v(object p0, object p1, object p2) { throw new NotSupportedException("GOT.v is not here."); }
		public static dynamic H(object p0, object p1, object p2) { throw new NotSupportedException("GOT.H is not here."); }
		public static dynamic a(object p0, object p1) { throw new NotSupportedException("GOT.a is not here."); }
		public static dynamic qd(object p0) { throw new NotSupportedException("GOT.qd is not here."); }
		public static dynamic qo(object p0) { throw new NotSupportedException("GOT.qo is not here."); }
		public static dynamic qY(object p0) { throw new NotSupportedException("GOT.qY is not here."); }
		public static dynamic g<T1>(object p0, ref T1 p1) { throw new NotSupportedException("GOT.g is not here."); }
		public static dynamic F<T3>(object p0, object p1, object p2, ref T3 p3) { throw new NotSupportedException("GOT.F is not here."); }
		public static dynamic j(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7) { throw new NotSupportedException("GOT.j is not here."); }
		public static dynamic L(object p0, object p1, object p2, object p3) { throw new NotSupportedException("GOT.L is not here."); }
		public static dynamic k(object p0, object p1, object p2) { throw new NotSupportedException("GOT.k is not here."); }
		public static dynamic qb(object p0) { throw new NotSupportedException("GOT.qb is not here."); }
		public static dynamic x<T1, T3, T4, T5, T6>(object p0, ref T1 p1, object p2, ref T3 p3, ref T4 p4, ref T5 p5, ref T6 p6) { throw new NotSupportedException("GOT.x is not here."); }
		public static dynamic qj(object p0) { throw new NotSupportedException("GOT.qj is not here."); }
		public static dynamic t(object p0, object p1) { throw new NotSupportedException("GOT.t is not here."); }
		public static dynamic qL(object p0) { throw new NotSupportedException("GOT.qL is not here."); }
		public static dynamic y(object p0, object p1, object p2, object p3) { throw new NotSupportedException("GOT.y is not here."); }
		public static dynamic c(object p0, object p1) { throw new NotSupportedException("GOT.c is not here."); }
		public static dynamic c(object p0, object p1, object p2) { throw new NotSupportedException("GOT.c is not here."); }
		public static dynamic g(object p0) { throw new NotSupportedException("GOT.g is not here."); }
		public static dynamic e(object p0) { throw new NotSupportedException("GOT.e is not here."); }
		public static dynamic N(object p0) { throw new NotSupportedException("GOT.N is not here."); }
		public static dynamic H(object p0) { throw new NotSupportedException("GOT.H is not here."); }
		public static dynamic qT(object p0) { throw new NotSupportedException("GOT.qT is not here."); }
		public static dynamic qp(object p0) { throw new NotSupportedException("GOT.qp is not here."); }
	}
	internal class GnK {
		public static dynamic F(object p0) { throw new NotSupportedException("GnK.F is not here."); }
		public static dynamic O(params object[] args) { throw new NotSupportedException("GnK.O is not here."); }
		/// <summary>The system's message for the last error of a native call.</summary>
		public static string a() {
			return new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error()).Message;
		}

		/// <summary>The system's message for an error code.</summary>
		public static string y(int errorCode) {
			return new System.ComponentModel.Win32Exception(errorCode).Message;
		}
		public static dynamic e<T0>(ref T0 p0) { throw new NotSupportedException("GnK.e is not here."); }
		public static dynamic B(params object[] args) { throw new NotSupportedException("GnK.B is not here."); }
		public static dynamic t(object p0, object p1) { throw new NotSupportedException("GnK.t is not here."); }
		public static dynamic O<T0>(ref T0 p0) { throw new NotSupportedException("GnK.O is not here."); }
		public static dynamic J<T0>(ref T0 p0) { throw new NotSupportedException("GnK.J is not here."); }
		public static dynamic d(object p0) { throw new NotSupportedException("GnK.d is not here."); }
		public static dynamic F<T2, T4>(object p0, object p1, ref T2 p2, object p3, ref T4 p4) { throw new NotSupportedException("GnK.F is not here."); }
		public static dynamic w<T3, T5>(object p0, object p1, object p2, ref T3 p3, object p4, ref T5 p5) { throw new NotSupportedException("GnK.w is not here."); }
		public static dynamic S<T3, T5>(object p0, object p1, object p2, ref T3 p3, object p4, ref T5 p5, object p6) { throw new NotSupportedException("GnK.S is not here."); }
	}
	internal class GnG {
		public static dynamic t(params object[] args) { throw new NotSupportedException("GnG.t is not here."); }
		public static dynamic M(params object[] args) { throw new NotSupportedException("GnG.M is not here."); }
		public static dynamic S<T0>(ref T0 p0) { throw new NotSupportedException("GnG.S is not here."); }
		public static dynamic a<T0, T1>(ref T0 p0, ref T1 p1) { throw new NotSupportedException("GnG.a is not here."); }
		public static dynamic w(params object[] args) { throw new NotSupportedException("GnG.w is not here."); }
		public static dynamic a(params object[] args) { throw new NotSupportedException("GnG.a is not here."); }
		public static dynamic F(params object[] args) { throw new NotSupportedException("GnG.F is not here."); }
	}
	internal class GOw {
		public static dynamic k<T1>(object p0, ref T1 p1) { throw new NotSupportedException("GOw.k is not here."); }
		public static dynamic x<T3>(object p0, object p1, object p2, ref T3 p3) { throw new NotSupportedException("GOw.x is not here."); }
		public static dynamic q(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("GOw.q is not here."); }
		public static dynamic c(object p0, object p1, object p2, object p3, object p4, object p5) { throw new NotSupportedException("GOw.c is not here."); }
		public static dynamic B<T5>(object p0, object p1, object p2, object p3, object p4, ref T5 p5) { throw new NotSupportedException("GOw.B is not here."); }
		public static dynamic e(object p0) { throw new NotSupportedException("GOw.e is not here."); }
		public static dynamic N(object p0) { throw new NotSupportedException("GOw.N is not here."); }
		public static dynamic L<T7>(object p0, object p1, object p2, object p3, object p4, object p5, object p6, ref T7 p7) { throw new NotSupportedException("GOw.L is not here."); }
		public static dynamic S(object p0, object p1, object p2, object p3) { throw new NotSupportedException("GOw.S is not here."); }
		public static dynamic R(object p0) { throw new NotSupportedException("GOw.R is not here."); }
		public static dynamic d(object p0, object p1) { throw new NotSupportedException("GOw.d is not here."); }
		public static dynamic v(object p0) { throw new NotSupportedException("GOw.v is not here."); }
		public static dynamic i(object p0) { throw new NotSupportedException("GOw.i is not here."); }
		public static dynamic S(object p0) { throw new NotSupportedException("GOw.S is not here."); }
		public static dynamic w(object p0) { throw new NotSupportedException("GOw.w is not here."); }
		public static dynamic a(object p0) { throw new NotSupportedException("GOw.a is not here."); }
		public static dynamic F(object p0) { throw new NotSupportedException("GOw.F is not here."); }
		public static dynamic H(object p0) { throw new NotSupportedException("GOw.H is not here."); }
		public static dynamic u(object p0) { throw new NotSupportedException("GOw.u is not here."); }
		public static dynamic t(object p0) { throw new NotSupportedException("GOw.t is not here."); }
	}
	internal class GnQ {
		public static dynamic H<T0, T1>(ref T0 p0, ref T1 p1) { throw new NotSupportedException("GnQ.H is not here."); }
		public static dynamic x<T0>(ref T0 p0, object p1, object p2, object p3, object p4, object p5, object p6) { throw new NotSupportedException("GnQ.x is not here."); }
		public static dynamic x(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("GnQ.x is not here."); }
		public static dynamic j<T3, T4, T5, T8>(object p0, object p1, object p2, ref T3 p3, ref T4 p4, ref T5 p5, object p6, object p7, ref T8 p8) { throw new NotSupportedException("GnQ.j is not here."); }
		public static dynamic L(object p0) { throw new NotSupportedException("GnQ.L is not here."); }
		public static dynamic g(object p0) { throw new NotSupportedException("GnQ.g is not here."); }
		public static dynamic d(object p0) { throw new NotSupportedException("GnQ.d is not here."); }
		public static dynamic j<T7, T8, T9, T10>(object p0, object p1, object p2, object p3, object p4, object p5, object p6, ref T7 p7, ref T8 p8, ref T9 p9, ref T10 p10) { throw new NotSupportedException("GnQ.j is not here."); }
		public static dynamic i<T2>(object p0, object p1, ref T2 p2) { throw new NotSupportedException("GnQ.i is not here."); }
		public static dynamic J<T3>(object p0, object p1, object p2, ref T3 p3) { throw new NotSupportedException("GnQ.J is not here."); }
		public static dynamic y<T1>(object p0, ref T1 p1) { throw new NotSupportedException("GnQ.y is not here."); }
		public static dynamic i<T1>(object p0, ref T1 p1) { throw new NotSupportedException("GnQ.i is not here."); }
		public static dynamic P<T1>(object p0, ref T1 p1) { throw new NotSupportedException("GnQ.P is not here."); }
		public static dynamic u<T1>(object p0, ref T1 p1) { throw new NotSupportedException("GnQ.u is not here."); }
		public static dynamic S<T4>(object p0, object p1, object p2, object p3, ref T4 p4) { throw new NotSupportedException("GnQ.S is not here."); }
		public static dynamic e(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("GnQ.e is not here."); }
		public static dynamic L<T2, T3>(object p0, object p1, ref T2 p2, ref T3 p3) { throw new NotSupportedException("GnQ.L is not here."); }
	}
	internal class GFE {
		public static dynamic y<T0, T1>(ref T0 p0, ref T1 p1) { throw new NotSupportedException("GFE.y is not here."); }
		public static dynamic w<T7, T8, T9, T12>(object p0, object p1, object p2, object p3, object p4, object p5, object p6, ref T7 p7, ref T8 p8, ref T9 p9, object p10, object p11, ref T12 p12) { throw new NotSupportedException("GFE.w is not here."); }
		public static dynamic M<T3>(object p0, object p1, object p2, ref T3 p3) { throw new NotSupportedException("GFE.M is not here."); }
		public static dynamic i(object p0, object p1, object p2, object p3) { throw new NotSupportedException("GFE.i is not here."); }
		public static dynamic y(object p0) { throw new NotSupportedException("GFE.y is not here."); }
		public static dynamic L(object p0) { throw new NotSupportedException("GFE.L is not here."); }
		public static dynamic x(object p0) { throw new NotSupportedException("GFE.x is not here."); }
		public static dynamic w(object p0) { throw new NotSupportedException("GFE.w is not here."); }
	}
	internal class GFD {
		public static dynamic S(object p0, object p1) { throw new NotSupportedException("GFD.S is not here."); }
		public static dynamic w(object p0, object p1) { throw new NotSupportedException("GFD.w is not here."); }
		public static dynamic e(params object[] args) { throw new NotSupportedException("GFD.e is not here."); }
		public static dynamic H(object p0, object p1) { throw new NotSupportedException("GFD.H is not here."); }
		public static dynamic g(params object[] args) { throw new NotSupportedException("GFD.g is not here."); }
	}
	internal class GEj {
		public static dynamic y(object p0) { throw new NotSupportedException("GEj.y is not here."); }
		public static dynamic c(object p0, object p1) { throw new NotSupportedException("GEj.c is not here."); }
		public static dynamic v(object p0, object p1) { throw new NotSupportedException("GEj.v is not here."); }
	}
	internal class jhV {
		public dynamic A { get; set; }
	}
	public abstract class DS : System.Data.Common.DbProviderFactory {
	}
	internal class Gnz {
		public dynamic P(object p0) { throw new NotSupportedException("Gnz.P is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("Gnz.t is not here."); }
		public dynamic B(object p0) { throw new NotSupportedException("Gnz.B is not here."); }
	}
	internal class FtpClientBase {
		public virtual void OnReply(int i, string msg) { }
		public virtual void TransferData(byte[] data, string command, string path, string mode, bool[] flags) { }
		public dynamic NC(object p0) { throw new NotSupportedException("FtpClientBase.NC is not here."); }
		public dynamic jh(object p0) { throw new NotSupportedException("FtpClientBase.jh is not here."); }
		public dynamic jf(object p0) { throw new NotSupportedException("FtpClientBase.jf is not here."); }
		public dynamic Ki(params object[] args) { throw new NotSupportedException("FtpClientBase.Ki is not here."); }
		public dynamic WQ(object p0) { throw new NotSupportedException("FtpClientBase.WQ is not here."); }
		public dynamic DG(object p0, object p1, object p2, object p3) { throw new NotSupportedException("FtpClientBase.DG is not here."); }
		public dynamic O(object p0) { throw new NotSupportedException("FtpClientBase.O is not here."); }
		public dynamic Nq(object p0) { throw new NotSupportedException("FtpClientBase.Nq is not here."); }
		public dynamic Ng(object p0) { throw new NotSupportedException("FtpClientBase.Ng is not here."); }
		public dynamic NN(object p0) { throw new NotSupportedException("FtpClientBase.NN is not here."); }
		public dynamic Xm(object p0) { throw new NotSupportedException("FtpClientBase.Xm is not here."); }
		public dynamic Nl(object p0) { throw new NotSupportedException("FtpClientBase.Nl is not here."); }
		public dynamic z(object p0) { throw new NotSupportedException("FtpClientBase.z is not here."); }
		public dynamic NI(object p0) { throw new NotSupportedException("FtpClientBase.NI is not here."); }
		public dynamic g(object p0) { throw new NotSupportedException("FtpClientBase.g is not here."); }
		public dynamic Nf(object p0) { throw new NotSupportedException("FtpClientBase.Nf is not here."); }
		public dynamic jm(object p0) { throw new NotSupportedException("FtpClientBase.jm is not here."); }
		public dynamic rh(params object[] args) { throw new NotSupportedException("FtpClientBase.rh is not here."); }
		public dynamic Dispose(params object[] args) { throw new NotSupportedException("FtpClientBase.Dispose is not here."); }
		public dynamic ND(params object[] args) { throw new NotSupportedException("FtpClientBase.ND is not here."); }
		public dynamic hi(params object[] args) { throw new NotSupportedException("FtpClientBase.hi is not here."); }
		public dynamic jp(object p0) { throw new NotSupportedException("FtpClientBase.jp is not here."); }
		public dynamic Nt(object p0) { throw new NotSupportedException("FtpClientBase.Nt is not here."); }
		public dynamic rU(params object[] args) { throw new NotSupportedException("FtpClientBase.rU is not here."); }
		public dynamic ND(object p0) { throw new NotSupportedException("FtpClientBase.ND is not here."); }
	}
	internal class StreamHandle : System.IO.MemoryStream {
	}
	internal class FtpCommandChannel {
		public FtpCommandChannel(params object[] args) { }
		public dynamic g(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("FtpCommandChannel.g is not here."); }
	}
	internal class FtpReplySink {
		public dynamic os(object p0, object p1) { throw new NotSupportedException("FtpReplySink.os is not here."); }
	}
	internal class SettingsBag {
		public dynamic vp(params object[] args) { throw new NotSupportedException("SettingsBag.vp is not here."); }
		public dynamic O(object p0, object p1) { throw new NotSupportedException("SettingsBag.O is not here."); }
		public dynamic P(object p0, object p1) { throw new NotSupportedException("SettingsBag.P is not here."); }
		public dynamic H(object p0) { throw new NotSupportedException("SettingsBag.H is not here."); }
		public dynamic q(object p0, object p1) { throw new NotSupportedException("SettingsBag.q is not here."); }
		public dynamic O(params object[] args) { throw new NotSupportedException("SettingsBag.O is not here."); }
		public dynamic c(object p0) { throw new NotSupportedException("SettingsBag.c is not here."); }
		public dynamic vY(params object[] args) { throw new NotSupportedException("SettingsBag.vY is not here."); }
		public dynamic vj(params object[] args) { throw new NotSupportedException("SettingsBag.vj is not here."); }
		public dynamic u(object p0) { throw new NotSupportedException("SettingsBag.u is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("SettingsBag.t is not here."); }
		public SettingsBag(params object[] args) { }
	}
	internal class RemoteEntry {
		public dynamic N(params object[] args) { throw new NotSupportedException("RemoteEntry.N is not here."); }
		public RemoteEntry(params object[] args) { }
		public dynamic P(params object[] args) { throw new NotSupportedException("RemoteEntry.P is not here."); }
		public dynamic B(params object[] args) { throw new NotSupportedException("RemoteEntry.B is not here."); }
		public dynamic F(params object[] args) { throw new NotSupportedException("RemoteEntry.F is not here."); }
	}
	internal class FileSystemBase {
	}
	internal interface IFileSystem {
	}
	internal class TransferMonitor {
		public dynamic P(params object[] args) { throw new NotSupportedException("TransferMonitor.P is not here."); }
		public dynamic B(params object[] args) { throw new NotSupportedException("TransferMonitor.B is not here."); }
		public dynamic S(object p0) { throw new NotSupportedException("TransferMonitor.S is not here."); }
	}
	internal class RemoteEntryList {
		public dynamic k(params object[] args) { throw new NotSupportedException("RemoteEntryList.k is not here."); }
		public dynamic Add(object p0) { throw new NotSupportedException("RemoteEntryList.Add is not here."); }
	}
	internal class HostConfig {
	}
	internal class ListItemInfo {
		public dynamic QU(params object[] args) { throw new NotSupportedException("ListItemInfo.QU is not here."); }
	}
	internal class ItemVisitor {
	}
	internal class HttpCall {
		public HttpCall(params object[] args) { }
		public dynamic r(params object[] args) { throw new NotSupportedException("HttpCall.r is not here."); }
		public dynamic g(params object[] args) { throw new NotSupportedException("HttpCall.g is not here."); }
		public dynamic M(object p0) { throw new NotSupportedException("HttpCall.M is not here."); }
		public dynamic w(object p0) { throw new NotSupportedException("HttpCall.w is not here."); }
		public dynamic N(object p0) { throw new NotSupportedException("HttpCall.N is not here."); }
		public dynamic F(object p0) { throw new NotSupportedException("HttpCall.F is not here."); }
		public dynamic P(params object[] args) { throw new NotSupportedException("HttpCall.P is not here."); }
		public dynamic t(object p0) { throw new NotSupportedException("HttpCall.t is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("HttpCall.t is not here."); }
	}
	internal class ProtocolException : Exception {
	}
	internal class HttpRequestBuilder {
		public HttpRequestBuilder(params object[] args) { }
		public dynamic VR(object p0) { throw new NotSupportedException("HttpRequestBuilder.VR is not here."); }
		public dynamic Rj(object p0) { throw new NotSupportedException("HttpRequestBuilder.Rj is not here."); }
		public dynamic iV(object p0) { throw new NotSupportedException("HttpRequestBuilder.iV is not here."); }
		public dynamic Vs(object p0) { throw new NotSupportedException("HttpRequestBuilder.Vs is not here."); }
		public dynamic Vn(object p0) { throw new NotSupportedException("HttpRequestBuilder.Vn is not here."); }
		public dynamic Rf(object p0) { throw new NotSupportedException("HttpRequestBuilder.Rf is not here."); }
		public dynamic u(params object[] args) { throw new NotSupportedException("HttpRequestBuilder.u is not here."); }
		public dynamic Vk(object p0) { throw new NotSupportedException("HttpRequestBuilder.Vk is not here."); }
		public dynamic k(params object[] args) { throw new NotSupportedException("HttpRequestBuilder.k is not here."); }
		public dynamic Vj(object p0) { throw new NotSupportedException("HttpRequestBuilder.Vj is not here."); }
		public dynamic VE(object p0) { throw new NotSupportedException("HttpRequestBuilder.VE is not here."); }
	}
	internal class ResultMap<T, U> {
		public dynamic k(params object[] args) { throw new NotSupportedException("ResultMap.k is not here."); }
		public dynamic N(object p0) { throw new NotSupportedException("ResultMap.N is not here."); }
		public dynamic w(object p0, object p1) { throw new NotSupportedException("ResultMap.w is not here."); }
	}
	internal interface ITransferJob {
	}
	internal class TransferContext {
	}
	internal interface ITransferListener {
	}
	internal class RequestBody {
		public dynamic Q(params object[] args) { throw new NotSupportedException("RequestBody.Q is not here."); }
		public dynamic j(params object[] args) { throw new NotSupportedException("RequestBody.j is not here."); }
	}
	internal class EntryBase {
	}
	internal class NodeBase {
	}
	internal class OAuthSession {
		public dynamic Send(object p0, object p1) { throw new NotSupportedException("OAuthSession.Send is not here."); }
		public dynamic Execute(object p0, object p1, object p2) { throw new NotSupportedException("OAuthSession.Execute is not here."); }
		public dynamic CreateProperties(params object[] args) { throw new NotSupportedException("OAuthSession.CreateProperties is not here."); }
		public dynamic GetConnectionProperties(params object[] args) { throw new NotSupportedException("OAuthSession.GetConnectionProperties is not here."); }
	}
	internal class PropertyBag {
		public dynamic Get(object p0) { throw new NotSupportedException("PropertyBag.Get is not here."); }
		public dynamic Set(object p0, object p1) { throw new NotSupportedException("PropertyBag.Set is not here."); }
	}
	internal class StorageFileSystem {
	}
	internal class StorageSettings {
	}
	internal class StorageContext {
	}
	internal class StorageProvider {
		public virtual void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties) { }
		protected internal virtual StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) {
			throw new NotSupportedException("StorageProvider.CreateFileSystem is not here.");
		}
		public virtual OrderedMap<string, string> ParseUri(string uri) {
			throw new NotSupportedException("StorageProvider.ParseUri is not here.");
		}
		public StorageProvider(params object[] args) { }
		public dynamic GetPrefix(params object[] args) { throw new NotSupportedException("StorageProvider.GetPrefix is not here."); }
	}
	internal interface IOAuthStorageProvider {
	}
	internal class OrderedMap<T, U> {
		public dynamic Put(object p0, object p1) { throw new NotSupportedException("OrderedMap.Put is not here."); }
	}
	internal interface IOAuthFlow {
	}
	internal class OAuthContext {
	}
	internal class AccessTokenRequestBase {
		public virtual void Run(OAuthSession session) { }
		public dynamic RequestAccessToken(object p0, object p1) { throw new NotSupportedException("AccessTokenRequestBase.RequestAccessToken is not here."); }
	}
	internal class AuthorizationUrlRequestBase {
		public virtual void Run(OAuthSession session) { }
		public dynamic RequestAuthorizationUrl(object p0, object p1) { throw new NotSupportedException("AuthorizationUrlRequestBase.RequestAuthorizationUrl is not here."); }
	}
	internal class OAuthSettingsProvider {
		public virtual PropertyBag GetSettings(OAuthSession session) {
			throw new NotSupportedException("OAuthSettingsProvider.GetSettings is not here.");
		}
		public virtual string GetScope() {
			throw new NotSupportedException("OAuthSettingsProvider.GetScope is not here.");
		}
		public virtual string GetClientId() {
			throw new NotSupportedException("OAuthSettingsProvider.GetClientId is not here.");
		}
		public virtual string GetClientSecret() {
			throw new NotSupportedException("OAuthSettingsProvider.GetClientSecret is not here.");
		}
		public dynamic Populate(object p0, object p1) { throw new NotSupportedException("OAuthSettingsProvider.Populate is not here."); }
	}
	internal class ListingFileSystem : StorageFileSystem {
		public ListingFileSystem(params object[] args) { }
	}
	internal class AuthScheme {
		public static dynamic OAuth { get { throw new NotSupportedException("AuthScheme.OAuth is not here."); } }
		public static dynamic Oidc { get { throw new NotSupportedException("AuthScheme.Oidc is not here."); } }
	}
	internal sealed class CandidateValueAttribute : Attribute {
		public CandidateValueAttribute(params object[] values) { }
	}
	internal class JSONConnectionStringBuilderConverter {
	}
	internal class JSONConnectionStringBuilderPropertySorter {
	}
	internal sealed class MyBrowsableAttribute : Attribute {
		public MyBrowsableAttribute(params object[] values) { }
	}
	internal class FolderSelector {
	}
	internal class FileSelector {
	}
	/// <summary>What takes each row an operation run by another (OperationContext.DX) makes; it pushes the row when it keeps it.</summary>
	internal interface IRowHandler {
		void oW(NamedValues row);
	}
	internal class nK {
		public dynamic TY(params object[] args) { throw new NotSupportedException("nK.TY is not here."); }
		public dynamic oT(object p0) { throw new NotSupportedException("nK.oT is not here."); }
		public dynamic oY(object p0) { throw new NotSupportedException("nK.oY is not here."); }
		public dynamic on(object p0) { throw new NotSupportedException("nK.on is not here."); }
	}
	internal class jyy {
		public dynamic brc { get { throw new NotSupportedException("jyy.brc is not here."); } }
		public dynamic brb { get { throw new NotSupportedException("jyy.brb is not here."); } }
		public jyy(params object[] args) { }
	}
	internal partial class QMz<T> : ItemList<T> {
		public dynamic H(params object[] args) { throw new NotSupportedException("QMz.H is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("QMz.d is not here."); }
		public dynamic y(object p0) { throw new NotSupportedException("QMz.y is not here."); }
		public dynamic Clone(params object[] args) { throw new NotSupportedException("QMz.Clone is not here."); }
		public dynamic sQ(object p0, object p1) { throw new NotSupportedException("QMz.sQ is not here."); }
	}
	internal partial class LO : Exception {
		public dynamic y(params object[] args) { throw new NotSupportedException("LO.y is not here."); }
		public LO(params object[] args) { }
	}
	/// <summary>The part's connection: the engine's data connection with its error table, timeouts and location.</summary>
	internal interface ID : IDataConnection {
		jyL Dj();

		int Em(string name, int defaultValue);

		string ox();

		dynamic t(object p0, object p1);
		jLB O(string catalog, string schema, string procedure);
	}
	internal class yBu {
		public dynamic k(object p0) { throw new NotSupportedException("yBu.k is not here."); }
	}
	/// <summary>An operation the provider registers (JsonProviderSetup): it runs in a context (sC).</summary>
	internal interface IOperation {
		void sC(OperationContext context);
	}
	internal class yED {
		public dynamic TE(object p0, object p1, object p2) { throw new NotSupportedException("yED.TE is not here."); }
		public dynamic Db(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yED.Db is not here."); }
		public dynamic Dm(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yED.Dm is not here."); }
		public dynamic Dp(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yED.Dp is not here."); }
	}
	internal class Ch {
		public virtual EvdeFen.Sql.RebuildOptions lZ() {
			throw new NotSupportedException("Ch.lZ is not here.");
		}
	}
	internal class yVx {
		public dynamic IK(params object[] args) { throw new NotSupportedException("yVx.IK is not here."); }
		public dynamic rC(params object[] args) { throw new NotSupportedException("yVx.rC is not here."); }
		public dynamic Ir(object p0, object p1, object p2) { throw new NotSupportedException("yVx.Ir is not here."); }
	}
	internal class xyx {
		public virtual bool Ws(string name, object value) {
			throw new NotSupportedException("xyx.Ws is not here.");
		}
		public virtual bool EWo(string propertyName) {
			throw new NotSupportedException("xyx.EWo is not here.");
		}
		public virtual List<String> lIo() {
			throw new NotSupportedException("xyx.lIo is not here.");
		}
		public virtual bool EWG(string propertyName) {
			throw new NotSupportedException("xyx.EWG is not here.");
		}
		public virtual void EWf(QzL c) { }
		public virtual void lIs() { }
		public virtual string EWh(string key) {
			throw new NotSupportedException("xyx.EWh is not here.");
		}
		public dynamic VZ { get; set; }
		public dynamic kP { get; set; }
		public dynamic kV { get; set; }
		public dynamic kk { get; set; }
		public dynamic kF { get; set; }
		public dynamic kI { get; set; }
		public dynamic kU { get; set; }
		public dynamic kM { get; set; }
		public dynamic kg { get; set; }
		public dynamic kC { get; set; }
		public dynamic kw { get; set; }
		public dynamic P { get; set; }
		public dynamic kn { get; set; }
		public dynamic ke { get; set; }
		public dynamic kt { get; set; }
		public dynamic kD { get; set; }
		public dynamic A { get; set; }
		public dynamic ko { get; set; }
		public dynamic lvg { get; set; }
		public dynamic kL { get; set; }
		public dynamic kr { get; set; }
		public dynamic ka { get; set; }
		public dynamic V { get; set; }
		public dynamic kb { get; set; }
		public dynamic kx { get; set; }
		public dynamic kJ { get; set; }
		public dynamic ky { get; set; }
		public dynamic ks { get; set; }
		public dynamic kq { get; set; }
		public dynamic kh { get; set; }
		public dynamic j { get; set; }
		public dynamic kZ { get; set; }
		public dynamic FP { get; set; }
		public dynamic k { get; set; }
		public dynamic FV { get; set; }
		public dynamic Fk { get; set; }
		public dynamic FF { get; set; }
		public dynamic FI { get; set; }
		public dynamic FU { get; set; }
		public dynamic FM { get; set; }
		public dynamic lvh { get; set; }
		public dynamic Fg { get; set; }
		public dynamic FC { get; set; }
		public dynamic Fw { get; set; }
		public dynamic Fn { get; set; }
		public dynamic Fe { get; set; }
		public dynamic Ft { get; set; }
		public dynamic F { get; set; }
		public dynamic FD { get; set; }
		public dynamic Fo { get; set; }
		public dynamic FL { get; set; }
		public dynamic lvi { get; set; }
		public dynamic Fr { get; set; }
		public dynamic Fa { get; set; }
		public dynamic lvj { get; set; }
		public dynamic Fb { get; set; }
		public dynamic Fx { get; set; }
		public dynamic I { get; set; }
		public dynamic lvk { get; set; }
		public dynamic lvl { get; set; }
		public dynamic p { get; set; }
		public dynamic lvm { get; set; }
		public dynamic FJ { get; set; }
		public dynamic lvn { get; set; }
		public dynamic Fy { get; set; }
		public dynamic Fs { get; set; }
		public dynamic lvo { get; set; }
		public dynamic Fq { get; set; }
		public dynamic r { get; set; }
		public dynamic Fh { get; set; }
		public dynamic FZ { get; set; }
		public dynamic IP { get; set; }
		public dynamic IV { get; set; }
		public dynamic d { get; set; }
		public dynamic Ik { get; set; }
		public dynamic IF { get; set; }
		public dynamic II { get; set; }
		public dynamic IU { get; set; }
		public dynamic IM { get; set; }
		public dynamic Ig { get; set; }
		public dynamic IC { get; set; }
		public dynamic Iw { get; set; }
		public dynamic U { get; set; }
		public dynamic H { get; set; }
		public dynamic In { get; set; }
		public dynamic B { get; set; }
		public dynamic Ie { get; set; }
		public dynamic It { get; set; }
		public dynamic ID { get; set; }
		public dynamic Io { get; set; }
		public dynamic IL { get; set; }
		public dynamic Ir { get; set; }
		public dynamic Ia { get; set; }
		public dynamic Ib { get; set; }
		public dynamic Ix { get; set; }
		public dynamic M { get; set; }
		public dynamic IJ { get; set; }
		public dynamic Iy { get; set; }
		public dynamic Is { get; set; }
		public dynamic Iq { get; set; }
		public dynamic Ih { get; set; }
		public dynamic IZ { get; set; }
		public dynamic UP { get; set; }
		public dynamic UV { get; set; }
		public dynamic Uk { get; set; }
		public dynamic UF { get; set; }
		public dynamic g { get; set; }
		public dynamic UI { get; set; }
		public dynamic UU { get; set; }
		public dynamic UM { get; set; }
		public dynamic lvq { get; set; }
		public dynamic Ug { get; set; }
		public dynamic UC { get; set; }
		public dynamic Uw { get; set; }
		public dynamic lvr { get; set; }
		public dynamic lvs { get; set; }
		public dynamic Un { get; set; }
		public dynamic C { get; set; }
		public dynamic Ue { get; set; }
		public dynamic lvt { get; set; }
		public dynamic Ut { get; set; }
		public dynamic UD { get; set; }
		public dynamic w { get; set; }
		public dynamic WC<T1>(object p0, out T1 p1) { p1 = default; return null; }
		public dynamic n { get; set; }
		public dynamic e { get; set; }
		public dynamic t { get; set; }
		public dynamic D { get; set; }
		public dynamic o { get; set; }
		public dynamic L { get; set; }
		public dynamic luz { get; set; }
		public dynamic a { get; set; }
		public dynamic b { get; set; }
		public dynamic x { get; set; }
		/// <summary>The connection properties of a platform ("ado" when none is named): the part's xyP holds them.</summary>
		public static xyx O(string platform) {
			xyx manager = new xyP();
			manager.lIs();
			return manager;
		}
		public dynamic lva { get; set; }
		public dynamic J { get; set; }
		public dynamic y { get; set; }
		public dynamic s { get; set; }
		public dynamic q { get; set; }
		public dynamic h { get; set; }
		public dynamic Z { get; set; }
		public dynamic VP { get; set; }
		public dynamic VV { get; set; }
		public dynamic lvb { get; set; }
		public dynamic lvc { get; set; }
		public dynamic Vk { get; set; }
		public dynamic VF { get; set; }
		public dynamic VI { get; set; }
		public dynamic Q { get; set; }
		public dynamic VU { get; set; }
		public dynamic E { get; set; }
		public dynamic VM { get; set; }
		public dynamic Vg { get; set; }
		public dynamic lvd { get; set; }
		public dynamic VC { get; set; }
		public dynamic Vw { get; set; }
		public dynamic Vn { get; set; }
		public dynamic Ve { get; set; }
		public dynamic Vt { get; set; }
		public dynamic VD { get; set; }
		public dynamic lve { get; set; }
		public dynamic Vo { get; set; }
		public dynamic VL { get; set; }
		public dynamic Vr { get; set; }
		public dynamic R { get; set; }
		public dynamic Va { get; set; }
		public dynamic Vb { get; set; }
		public dynamic Vx { get; set; }
		public dynamic VJ { get; set; }
		public dynamic l { get; set; }
		public dynamic i { get; set; }
		public dynamic Vy { get; set; }
		public dynamic Vs { get; set; }
		public dynamic Vq { get; set; }
		public dynamic X { get; set; }
		public dynamic Vh { get; set; }
		public dynamic lvf { get; set; }
		public dynamic lvp { get; set; }
	}
	internal class jhh {
		public jhh(params object[] args) { }
	}
	internal class GQM {
		public dynamic k { get; set; }
		public dynamic yVu { get { throw new NotSupportedException("GQM.yVu is not here."); } }
		public dynamic b(object p0, object p1, object p2, object p3, object p4, object p5) { throw new NotSupportedException("GQM.b is not here."); }
		public dynamic F(object p0, object p1, object p2, object p3, object p4, object p5, object p6) { throw new NotSupportedException("GQM.F is not here."); }
		public dynamic F(params object[] args) { throw new NotSupportedException("GQM.F is not here."); }
		public dynamic M(params object[] args) { throw new NotSupportedException("GQM.M is not here."); }
		public dynamic yVC { get { throw new NotSupportedException("GQM.yVC is not here."); } }
		public dynamic rV(params object[] args) { throw new NotSupportedException("GQM.rV is not here."); }
		public dynamic lAl(object p0) { throw new NotSupportedException("GQM.lAl is not here."); }
		public dynamic zC { get { throw new NotSupportedException("GQM.zC is not here."); } }
		public dynamic rj(params object[] args) { throw new NotSupportedException("GQM.rj is not here."); }
	}
	internal partial class ynO {
		public dynamic e(params object[] args) { throw new NotSupportedException("ynO.e is not here."); }
		public dynamic O(params object[] args) { throw new NotSupportedException("ynO.O is not here."); }
		public dynamic a(object p0) { throw new NotSupportedException("ynO.a is not here."); }
		public dynamic v(params object[] args) { throw new NotSupportedException("ynO.v is not here."); }
		public ynO(params object[] args) { }
		public dynamic B(object p0) { throw new NotSupportedException("ynO.B is not here."); }
		public dynamic M(object p0) { throw new NotSupportedException("ynO.M is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("ynO.t is not here."); }
		public dynamic u(object p0) { throw new NotSupportedException("ynO.u is not here."); }
		public dynamic N(params object[] args) { throw new NotSupportedException("ynO.N is not here."); }
		public dynamic vY(params object[] args) { throw new NotSupportedException("ynO.vY is not here."); }
		public dynamic i(params object[] args) { throw new NotSupportedException("ynO.i is not here."); }
		public dynamic vj(params object[] args) { throw new NotSupportedException("ynO.vj is not here."); }
		public dynamic c(object p0) { throw new NotSupportedException("ynO.c is not here."); }
		public dynamic vC(params object[] args) { throw new NotSupportedException("ynO.vC is not here."); }
		public dynamic P(object p0, object p1) { throw new NotSupportedException("ynO.P is not here."); }
		public dynamic u(params object[] args) { throw new NotSupportedException("ynO.u is not here."); }
		public dynamic O(object p0, object p1) { throw new NotSupportedException("ynO.O is not here."); }
		public dynamic q(object p0, object p1) { throw new NotSupportedException("ynO.q is not here."); }
		public dynamic w(object p0) { throw new NotSupportedException("ynO.w is not here."); }
		public dynamic S(object p0, object p1) { throw new NotSupportedException("ynO.S is not here."); }
		public dynamic S(params object[] args) { throw new NotSupportedException("ynO.S is not here."); }
		public dynamic x(params object[] args) { throw new NotSupportedException("ynO.x is not here."); }
	}
	internal class jy {
		public dynamic I(params object[] args) { throw new NotSupportedException("jy.I is not here."); }
		public dynamic Ep(object p0) { throw new NotSupportedException("jy.Ep is not here."); }
		public dynamic Eb(object p0) { throw new NotSupportedException("jy.Eb is not here."); }
		public dynamic f(params object[] args) { throw new NotSupportedException("jy.f is not here."); }
		public dynamic s(params object[] args) { throw new NotSupportedException("jy.s is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("jy.d is not here."); }
		public dynamic D(params object[] args) { throw new NotSupportedException("jy.D is not here."); }
		public dynamic H(params object[] args) { throw new NotSupportedException("jy.H is not here."); }
		public dynamic T(params object[] args) { throw new NotSupportedException("jy.T is not here."); }
		public dynamic P(params object[] args) { throw new NotSupportedException("jy.P is not here."); }
		public dynamic PQ(object p0) { throw new NotSupportedException("jy.PQ is not here."); }
		public dynamic i(object p0) { throw new NotSupportedException("jy.i is not here."); }
		public dynamic e(params object[] args) { throw new NotSupportedException("jy.e is not here."); }
		public dynamic Pw(object p0) { throw new NotSupportedException("jy.Pw is not here."); }
		public dynamic R(object p0) { throw new NotSupportedException("jy.R is not here."); }
		public dynamic I() { throw new NotSupportedException("jy.I is not here."); }
		public dynamic w(object p0) { throw new NotSupportedException("jy.w is not here."); }
		public dynamic d() { throw new NotSupportedException("jy.d is not here."); }
	}
	internal interface GGu {
		dynamic Eb(object p0);
		bool lAD(string URI);

		dynamic I();
	}
	internal class KQ : DocumentReaderBase {
		public dynamic e(object p0) { throw new NotSupportedException("KQ.e is not here."); }
		public dynamic J(params object[] args) { throw new NotSupportedException("KQ.J is not here."); }
		public static dynamic j { get { throw new NotSupportedException("KQ.j is not here."); } }
		public KQ(params object[] args) { }
		public dynamic g(object p0) { throw new NotSupportedException("KQ.g is not here."); }
		public dynamic v(object p0) { throw new NotSupportedException("KQ.v is not here."); }
		public dynamic O(object p0) { throw new NotSupportedException("KQ.O is not here."); }
		public dynamic i(object p0) { throw new NotSupportedException("KQ.i is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("KQ.d is not here."); }
		public dynamic J(object p0) { throw new NotSupportedException("KQ.J is not here."); }
		public dynamic gg(object p0) { throw new NotSupportedException("KQ.gg is not here."); }
		public dynamic gh(object p0) { throw new NotSupportedException("KQ.gh is not here."); }
		public dynamic S(object p0) { throw new NotSupportedException("KQ.S is not here."); }
		public dynamic L(object p0) { throw new NotSupportedException("KQ.L is not here."); }
		public dynamic ge(object p0) { throw new NotSupportedException("KQ.ge is not here."); }
		public dynamic c(object p0) { throw new NotSupportedException("KQ.c is not here."); }
		public dynamic k(params object[] args) { throw new NotSupportedException("KQ.k is not here."); }
	}
	internal partial class jjh<T> : List<T> {
	}
	internal interface IFileStore {
		void VW(StorageEntry entry);
		void IK();
		void ro();
		bool Vj(StorageEntry entry);
		void on(StorageEntry entry, QVS content);
		yFF VV(StorageEntry entry);
		void oT(StorageEntry source, StorageEntry target);
		void oY(StorageEntry source, StorageEntry target);

	}
	internal partial class QzL {
		public dynamic e(object p0, object p1) { throw new NotSupportedException("QzL.e is not here."); }
		public dynamic ContainsKey(object p0) { throw new NotSupportedException("QzL.ContainsKey is not here."); }
		public dynamic x(object p0) { throw new NotSupportedException("QzL.x is not here."); }
		public dynamic Remove(object p0) { throw new NotSupportedException("QzL.Remove is not here."); }
		public dynamic d(params object[] args) { throw new NotSupportedException("QzL.d is not here."); }
	}
	internal class QxM<T, U> : KeyValueMap<T, U> {
		/// <summary>Sets the value of a key (replacing one it had).</summary>
		public void w(T key, U value) {
			this[key] = value;
		}

		/// <summary>The value of a key, or the default when it has none.</summary>
		public U N(T key) {
			U value;
			return TryGetValue(key, out value) ? value : default(U);
		}
		/// <summary>The walk over the keys.</summary>
		public QzQ P() {
			List<string> keys = new List<string>();
			foreach (T key in Keys) {
				keys.Add(Convert.ToString(key));
			}
			return new QzQ(keys);
		}
		/// <summary>How many keys.</summary>
		public int k() {
			return Count;
		}
		/// <summary>Removes a key.</summary>
		public void u(T key) {
			Remove(key);
		}
		public dynamic d(params object[] args) { throw new NotSupportedException("QxM.d is not here."); }
		public dynamic w(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("QxM.w is not here."); }
		public dynamic w(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9) { throw new NotSupportedException("QxM.w is not here."); }
		public dynamic w(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, object p14, object p15, object p16, object p17, object p18, object p19, object p20) { throw new NotSupportedException("QxM.w is not here."); }
		public dynamic w(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, object p14, object p15, object p16, object p17) { throw new NotSupportedException("QxM.w is not here."); }
		public dynamic w(object p0, object p1, object p2, object p3, object p4, object p5, object p6) { throw new NotSupportedException("QxM.w is not here."); }
	}
	internal interface Gw {
	}
	internal partial class TC {
		public TC(params object[] args) { }
	}
	internal interface ry {
	}
	internal class GK {
	}
	internal class ynn {
		protected internal virtual string Zh(ID connection) {
			throw new NotSupportedException("ynn.Zh is not here.");
		}
		protected internal virtual void YC() { }
		protected internal virtual void Yo() { }
		public virtual void sC(OperationContext input) { }
		public dynamic P { get; set; }
		public dynamic jSI { get { throw new NotSupportedException("ynn.jSI is not here."); } }
		public dynamic Ys(params object[] args) { throw new NotSupportedException("ynn.Ys is not here."); }
	}
	internal partial class TextBuilder {
		/// <summary>Appends a value's text.</summary>
		public TextBuilder mE(object value) {
			text.Append(value);
			return this;
		}

		/// <summary>The text's length.</summary>
		public int x() {
			return text.Length;
		}

		/// <summary>Cuts the text to a length.</summary>
		public void O(int length) {
			text.Length = length;
		}
		public TextBuilder(params object[] args) { }
		public dynamic mE(object p0, object p1, object p2) { throw new NotSupportedException("TextBuilder.mE is not here."); }
		public dynamic mE(object p0, object p1) { throw new NotSupportedException("TextBuilder.mE is not here."); }
	}
	internal class xO {
		public xO(params object[] args) { }
		public dynamic H(object p0) { throw new NotSupportedException("xO.H is not here."); }
		public dynamic S(params object[] args) { throw new NotSupportedException("xO.S is not here."); }
		public dynamic v(params object[] args) { throw new NotSupportedException("xO.v is not here."); }
	}
	/// <summary>
	/// The base of the column scanner (TableNamingTracker): KA's row reader, with the settings ColumnMetadataOperation gives it (whether names are
	/// escaped: akn) and what it keeps of a table (N, r, F).
	/// </summary>
	internal class Kj : KA {
		public Kj(OperationContext options) : base(options) { }
		public override void Tf(string value) { }
		public override void TQ(string value) { base.TQ(value); }
		protected internal override void YQ(string value) { }
		protected internal virtual void lm(string path, string value) { }

		/// <summary>Whether path characters in names are escaped.</summary>
		public bool akn {
			get { return k; }
		}

		/// <summary>A table starts: its rows are read when the reading ends (X), so nothing is kept here.</summary>
		public void m() { }

		/// <summary>Takes whether the parser's own settings apply (ColumnMetadataOperation gives false) and the FlattenArrays and FlattenObjects settings: rows are read by JsonRowReader, which keeps arrays as their JSON text and flattens objects.</summary>
		public void a(bool value) { }
		public void M(int flattenArrays) { }
		public new void L(bool flattenObjects) { }
		public dynamic r { get; set; }
		public dynamic F { get; set; }
		public dynamic e(object p0) { throw new NotSupportedException("Kj.e is not here."); }
		protected internal new ItemList<string> N = new ItemList<string>();
	}
	internal class KBT {
		public dynamic RR(object p0) { throw new NotSupportedException("KBT.RR is not here."); }
		public dynamic M(params object[] args) { throw new NotSupportedException("KBT.M is not here."); }
		public dynamic a(params object[] args) { throw new NotSupportedException("KBT.a is not here."); }
	}
	internal partial class StorageSource {
		public StorageSource(params object[] args) { }
		public dynamic yMT { get { throw new NotSupportedException("StorageSource.yMT is not here."); } }
		public dynamic S(params object[] args) { throw new NotSupportedException("StorageSource.S is not here."); }
		public dynamic yBy { get { throw new NotSupportedException("StorageSource.yBy is not here."); } }
	}
	internal class Qz {
		public Qz(params object[] args) { }
		public dynamic Rj(object p0) { throw new NotSupportedException("Qz.Rj is not here."); }
		public dynamic Vs(object p0) { throw new NotSupportedException("Qz.Vs is not here."); }
		public dynamic Rf(object p0) { throw new NotSupportedException("Qz.Rf is not here."); }
		public dynamic VR(object p0) { throw new NotSupportedException("Qz.VR is not here."); }
		public dynamic B(object p0, object p1) { throw new NotSupportedException("Qz.B is not here."); }
		public dynamic jj(params object[] args) { throw new NotSupportedException("Qz.jj is not here."); }
		public dynamic VU(object p0) { throw new NotSupportedException("Qz.VU is not here."); }
		public dynamic iV(object p0) { throw new NotSupportedException("Qz.iV is not here."); }
		public dynamic Vn(object p0) { throw new NotSupportedException("Qz.Vn is not here."); }
		public dynamic Vf(object p0) { throw new NotSupportedException("Qz.Vf is not here."); }
		public dynamic Vm(object p0) { throw new NotSupportedException("Qz.Vm is not here."); }
		public dynamic jk(params object[] args) { throw new NotSupportedException("Qz.jk is not here."); }
	}
	internal class wh {
		public dynamic x { get; set; }
		public dynamic S { get; set; }
		public wh(params object[] args) { }
	}
	internal class Gjn {
		public dynamic R(params object[] args) { throw new NotSupportedException("Gjn.R is not here."); }
		public dynamic u(params object[] args) { throw new NotSupportedException("Gjn.u is not here."); }
		public dynamic P(object p0) { throw new NotSupportedException("Gjn.P is not here."); }
		public dynamic H(object p0) { throw new NotSupportedException("Gjn.H is not here."); }
		public dynamic v(params object[] args) { throw new NotSupportedException("Gjn.v is not here."); }
	}
	internal class Gjr {
		public dynamic e(object p0) { throw new NotSupportedException("Gjr.e is not here."); }
		public dynamic N(params object[] args) { throw new NotSupportedException("Gjr.N is not here."); }
		public dynamic q(params object[] args) { throw new NotSupportedException("Gjr.q is not here."); }
		public dynamic g(params object[] args) { throw new NotSupportedException("Gjr.g is not here."); }
	}
	internal class GjM {
		public dynamic M(params object[] args) { throw new NotSupportedException("GjM.M is not here."); }
		public dynamic i(params object[] args) { throw new NotSupportedException("GjM.i is not here."); }
		public dynamic O(object p0) { throw new NotSupportedException("GjM.O is not here."); }
	}
	internal class yzV {
	}
	internal class ynB {
		public virtual void rr() { }
		protected internal virtual String ZG(Gjr parser) {
			throw new NotSupportedException("ynB.ZG is not here.");
		}
		public dynamic W { get; set; }
		public ynB(params object[] args) { }
		public dynamic e(object p0) { throw new NotSupportedException("ynB.e is not here."); }
		public dynamic w(object p0, object p1, object p2) { throw new NotSupportedException("ynB.w is not here."); }
		public dynamic g(params object[] args) { throw new NotSupportedException("ynB.g is not here."); }
		public dynamic u(object p0, object p1) { throw new NotSupportedException("ynB.u is not here."); }
		public dynamic a(object p0, object p1) { throw new NotSupportedException("ynB.a is not here."); }
		public dynamic z(object p0, object p1) { throw new NotSupportedException("ynB.z is not here."); }
		public dynamic F(object p0, object p1) { throw new NotSupportedException("ynB.F is not here."); }
		public dynamic z(object p0) { throw new NotSupportedException("ynB.z is not here."); }
		public dynamic e(object p0, object p1) { throw new NotSupportedException("ynB.e is not here."); }
	}
	internal class yjy {
		public dynamic Tn(object p0, object p1) { throw new NotSupportedException("yjy.Tn is not here."); }
	}
	internal class jLK {
		public dynamic g(object p0) { throw new NotSupportedException("jLK.g is not here."); }
		public jLK(params object[] args) { }
		public dynamic i(params object[] args) { throw new NotSupportedException("jLK.i is not here."); }
		public dynamic Ip(object p0, object p1) { throw new NotSupportedException("jLK.Ip is not here."); }
		public dynamic P(object p0) { throw new NotSupportedException("jLK.P is not here."); }
		public dynamic e(object p0) { throw new NotSupportedException("jLK.e is not here."); }
	}
	internal class QVS : System.IO.MemoryStream {
		public dynamic Qh(params object[] args) { throw new NotSupportedException("QVS.Qh is not here."); }
	}
	internal class QnE {
		public dynamic pj(object p0) { throw new NotSupportedException("QnE.pj is not here."); }
		public dynamic pX(object p0) { throw new NotSupportedException("QnE.pX is not here."); }
		public dynamic pV(object p0) { throw new NotSupportedException("QnE.pV is not here."); }
		public dynamic pp(object p0) { throw new NotSupportedException("QnE.pp is not here."); }
		public dynamic pm(object p0) { throw new NotSupportedException("QnE.pm is not here."); }
		public dynamic UY(params object[] args) { throw new NotSupportedException("QnE.UY is not here."); }
	}
	internal class Gyu {
		public Gyu(params object[] args) { }
		public dynamic k(object p0, object p1) { throw new NotSupportedException("Gyu.k is not here."); }
		public dynamic k(object p0, object p1, object p2, object p3) { throw new NotSupportedException("Gyu.k is not here."); }
		public dynamic H(object p0, object p1, object p2) { throw new NotSupportedException("Gyu.H is not here."); }
	}
	internal partial class OperationStateStore {
		public dynamic IY(object p0, object p1) { throw new NotSupportedException("OperationStateStore.IY is not here."); }
		public dynamic oU(object p0) { throw new NotSupportedException("OperationStateStore.oU is not here."); }
	}
	internal class SchemaClass {
		public dynamic lut { get; set; }
	}
	internal class GPn {
	}
	internal class KAO {
	}
	internal class PC {
	}
	internal class jjz {
	}
	internal class BasePropertySetter {
		public virtual bool SetPropertyValue(string prop, object value) {
			throw new NotSupportedException("BasePropertySetter.SetPropertyValue is not here.");
		}
		public dynamic AWSRoleArn { get; set; }
		public dynamic AWSSecretKey { get; set; }
		public dynamic AWSSessionDuration { get; set; }
		public dynamic AWSSessionToken { get; set; }
		public dynamic AWSTrustAnchorArn { get; set; }
		public dynamic AWSWebIdentityToken { get; set; }
		public dynamic AzureAccessKey { get; set; }
		public dynamic AzureEnvironment { get; set; }
		public dynamic AzureSharedAccessSignature { get; set; }
		public dynamic AzureStorageAccount { get; set; }
		public dynamic AzureTenant { get; set; }
		public dynamic BackwardsCompatibilityMode { get; set; }
		public dynamic BrowsableSchemas { get; set; }
		public dynamic Charset { get; set; }
		public dynamic ConnectionType { get; set; }
		public dynamic Culture { get; set; }
		public dynamic CustomHeaders { get; set; }
		public dynamic CustomUrlParams { get; set; }
		public dynamic DataModel { get; set; }
		public dynamic EscapeXPathCharacters { get; set; }
		public dynamic AccessKey { get; set; }
		public dynamic ExcludeFiles { get; set; }
		public dynamic ExcludeStorageClasses { get; set; }
		public dynamic FlattenArrays { get; set; }
		public dynamic FlattenObjects { get; set; }
		public dynamic FlattenRowLimit { get; set; }
		public dynamic FolderId { get; set; }
		public dynamic ImpersonateUserMode { get; set; }
		public dynamic IncludeDropboxTeamResources { get; set; }
		public dynamic IncludeFiles { get; set; }
		public dynamic ApiKey { get; set; }
		public dynamic IncludeItemsFromAllDrives { get; set; }
		public dynamic InitiateOAuth { get; set; }
		public dynamic JsonFormat { get; set; }
		public dynamic JsonPath { get; set; }
		public dynamic KeycloakRealmUrl { get; set; }
		public dynamic MaxRows { get; set; }
		public dynamic MetadataDiscoveryUri { get; set; }
		public dynamic MfaSerialNumber { get; set; }
		public dynamic MfaToken { get; set; }
		public dynamic OAuthAccessTokenUrl { get; set; }
		public dynamic AuthKey { get; set; }
		public dynamic OAuthAuthorizationUrl { get; set; }
		public dynamic OAuthClientId { get; set; }
		public dynamic OAuthClientSecret { get; set; }
		public dynamic OAuthJwtAudience { get; set; }
		public dynamic OAuthJwtCert { get; set; }
		public dynamic OAuthJwtCertPassword { get; set; }
		public dynamic OAuthJwtCertSubject { get; set; }
		public dynamic OAuthJwtCertType { get; set; }
		public dynamic OAuthJwtPublicKeyId { get; set; }
		public dynamic OAuthJwtSubject { get; set; }
		public dynamic AuthScheme { get; set; }
		public dynamic OAuthJwtSubjectType { get; set; }
		public dynamic OAuthJwtValidityTime { get; set; }
		public dynamic OAuthPasswordGrantMode { get; set; }
		public dynamic OracleNamespace { get; set; }
		public dynamic PageSize { get; set; }
		public dynamic Password { get; set; }
		public dynamic PathSeparator { get; set; }
		public dynamic PseudoColumns { get; set; }
		public dynamic QualifyColumns { get; set; }
		public dynamic AuthToken { get; set; }
		public dynamic Region { get; set; }
		public dynamic RowScanDepth { get; set; }
		public dynamic Scope { get; set; }
		public dynamic SecretKey { get; set; }
		public dynamic ServerSideEncryption { get; set; }
		public dynamic SharePointEdition { get; set; }
		public dynamic SimpleUploadLimit { get; set; }
		public dynamic SortJsonObjects { get; set; }
		public dynamic SSEContext { get; set; }
		public dynamic AWSAccessKey { get; set; }
		public dynamic SSEEnableS3BucketKeys { get; set; }
		public dynamic SSEKey { get; set; }
		public dynamic SshAuthMode { get; set; }
		public dynamic SshClientCert { get; set; }
		public dynamic SshClientCertPassword { get; set; }
		public dynamic SshClientCertSubject { get; set; }
		public dynamic SshClientCertType { get; set; }
		public dynamic SshPassword { get; set; }
		public dynamic SshUser { get; set; }
		public dynamic SSLMode { get; set; }
		public dynamic AWSCertificate { get; set; }
		public dynamic SSLServerCert { get; set; }
		public dynamic SSOExchangeUrl { get; set; }
		public dynamic SSOLoginUrl { get; set; }
		public dynamic SSOProperties { get; set; }
		public dynamic StorageBaseURL { get; set; }
		public dynamic SubjectId { get; set; }
		public dynamic SubjectType { get; set; }
		public dynamic TemporaryTokenDuration { get; set; }
		public dynamic ThrowsKeyNotFound { get; set; }
		public dynamic AWSCertificatePassword { get; set; }
		public dynamic Timeout { get; set; }
		public dynamic TypeDetectionScheme { get; set; }
		public dynamic Uri { get; set; }
		public dynamic UriSeparator { get; set; }
		public dynamic UseLakeFormation { get; set; }
		public dynamic User { get; set; }
		public dynamic UseVirtualHosting { get; set; }
		public dynamic Verbosity { get; set; }
		public dynamic AWSCertificateType { get; set; }
		public dynamic AWSExternalId { get; set; }
		public dynamic AWSPrincipalArn { get; set; }
		public dynamic AWSPrivateKey { get; set; }
		public dynamic AWSPrivateKeyPassword { get; set; }
		public dynamic AWSPrivateKeyType { get; set; }
		public dynamic AWSProfileArn { get; set; }
		public dynamic AWSRegion { get; set; }
	}
	internal class jLB {
		public dynamic i(params object[] args) { throw new NotSupportedException("jLB.i is not here."); }
		public dynamic L(object p0) { throw new NotSupportedException("jLB.L is not here."); }
		public dynamic P(object p0) { throw new NotSupportedException("jLB.P is not here."); }
		public dynamic c(object p0) { throw new NotSupportedException("jLB.c is not here."); }
		public dynamic Ip(object p0, object p1) { throw new NotSupportedException("jLB.Ip is not here."); }
		public dynamic y(object p0) { throw new NotSupportedException("jLB.y is not here."); }
		public dynamic M(object p0) { throw new NotSupportedException("jLB.M is not here."); }
	}
	internal interface yEB {
		yED om(IDataConnection connection, NamedValues properties);

	}
	internal partial class yw {
		public static dynamic P(object p0) { throw new NotSupportedException("yw.P is not here."); }
		public static dynamic N(object p0) { throw new NotSupportedException("yw.N is not here."); }
		public static dynamic MN(object p0) { throw new NotSupportedException("yw.MN is not here."); }
		public static dynamic S(object p0) { throw new NotSupportedException("yw.S is not here."); }
		public static dynamic x(object p0) { throw new NotSupportedException("yw.x is not here."); }
		public static dynamic y(object p0) { throw new NotSupportedException("yw.y is not here."); }
		public static dynamic i(object p0) { throw new NotSupportedException("yw.i is not here."); }
		/// <summary>The error of an error record, caused by another error.</summary>
		public static LO cj(Exception cause, ErrorRecord record) {
			return new LO(record.Message(), cause);
		}
		public static dynamic P(object p0, object p1) { throw new NotSupportedException("yw.P is not here."); }
		public static dynamic Md(object p0) { throw new NotSupportedException("yw.Md is not here."); }
		public static dynamic S(object p0, object p1) { throw new NotSupportedException("yw.S is not here."); }
		public static dynamic N(object p0, object p1) { throw new NotSupportedException("yw.N is not here."); }
		public static dynamic H(object p0, object p1) { throw new NotSupportedException("yw.H is not here."); }
		public static dynamic M(object p0) { throw new NotSupportedException("yw.M is not here."); }
		public static dynamic cD(object p0, object p1) { throw new NotSupportedException("yw.cD is not here."); }
		public static dynamic a(object p0) { throw new NotSupportedException("yw.a is not here."); }
	}
	internal class Luu {
		public dynamic N(object p0, object p1, object p2, object p3) { throw new NotSupportedException("Luu.N is not here."); }
		public dynamic PQ(params object[] args) { throw new NotSupportedException("Luu.PQ is not here."); }
	}
	internal class Kjj {
		public virtual void lDV(int value) { }
		public virtual void TK(byte[] buffer, int offset, int count) { }
		public virtual void Vo() { }
	}
	internal interface yFC {
	}
	internal class QL {
		public QL(params object[] args) { }
		public dynamic w(object p0, object p1) { throw new NotSupportedException("QL.w is not here."); }
		public dynamic k(params object[] args) { throw new NotSupportedException("QL.k is not here."); }
		public dynamic g(params object[] args) { throw new NotSupportedException("QL.g is not here."); }
		public dynamic e(params object[] args) { throw new NotSupportedException("QL.e is not here."); }
		public dynamic M(object p0) { throw new NotSupportedException("QL.M is not here."); }
		public dynamic P(params object[] args) { throw new NotSupportedException("QL.P is not here."); }
		public dynamic t(object p0) { throw new NotSupportedException("QL.t is not here."); }
		public dynamic F(object p0) { throw new NotSupportedException("QL.F is not here."); }
		public dynamic N(object p0) { throw new NotSupportedException("QL.N is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("QL.t is not here."); }
	}
	internal class yFF : jjh<StorageEntry> {
		public dynamic Yn(params object[] args) { throw new NotSupportedException("yFF.Yn is not here."); }
		public dynamic oV(object p0) { throw new NotSupportedException("yFF.oV is not here."); }
	}
	internal class jrM {
	}
	internal class yT {
	}
	internal class yOP : yVI {
		public dynamic PT(params object[] args) { throw new NotSupportedException("yOP.PT is not here."); }
		public dynamic Dispose(params object[] args) { throw new NotSupportedException("yOP.Dispose is not here."); }
		public yOP(params object[] args) { }
		public dynamic NC(object p0) { throw new NotSupportedException("yOP.NC is not here."); }
		public dynamic R(object p0) { throw new NotSupportedException("yOP.R is not here."); }
		public dynamic N(object p0) { throw new NotSupportedException("yOP.N is not here."); }
		public dynamic NY(object p0) { throw new NotSupportedException("yOP.NY is not here."); }
		public dynamic P(object p0) { throw new NotSupportedException("yOP.P is not here."); }
		public dynamic RR(object p0) { throw new NotSupportedException("yOP.RR is not here."); }
		public dynamic RS(object p0) { throw new NotSupportedException("yOP.RS is not here."); }
		public dynamic eD(params object[] args) { throw new NotSupportedException("yOP.eD is not here."); }
		public dynamic Nv(object p0) { throw new NotSupportedException("yOP.Nv is not here."); }
		public dynamic NR(object p0) { throw new NotSupportedException("yOP.NR is not here."); }
		public dynamic Nw(object p0) { throw new NotSupportedException("yOP.Nw is not here."); }
		public dynamic eS(params object[] args) { throw new NotSupportedException("yOP.eS is not here."); }
	}
	internal class yx {
	}
	internal class Ln {
		public static dynamic d(params object[] args) { throw new NotSupportedException("Ln.d is not here."); }
		public dynamic nA(object p0) { throw new NotSupportedException("Ln.nA is not here."); }
		public dynamic O(object p0) { throw new NotSupportedException("Ln.O is not here."); }
		public static dynamic a(object p0, object p1) { throw new NotSupportedException("Ln.a is not here."); }
		public static dynamic g(params object[] args) { throw new NotSupportedException("Ln.g is not here."); }
		public dynamic jn(params object[] args) { throw new NotSupportedException("Ln.jn is not here."); }
		public static dynamic R(object p0) { throw new NotSupportedException("Ln.R is not here."); }
	}
	internal class yPL {
		public static dynamic k(object p0) { throw new NotSupportedException("yPL.k is not here."); }
		public dynamic P(params object[] args) { throw new NotSupportedException("yPL.P is not here."); }
		public dynamic k(params object[] args) { throw new NotSupportedException("yPL.k is not here."); }
		public dynamic g(params object[] args) { throw new NotSupportedException("yPL.g is not here."); }
		public dynamic w(params object[] args) { throw new NotSupportedException("yPL.w is not here."); }
		public dynamic e(params object[] args) { throw new NotSupportedException("yPL.e is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("yPL.t is not here."); }
		public dynamic L(params object[] args) { throw new NotSupportedException("yPL.L is not here."); }
		public dynamic a(params object[] args) { throw new NotSupportedException("yPL.a is not here."); }
		public dynamic F(params object[] args) { throw new NotSupportedException("yPL.F is not here."); }
		public dynamic M(params object[] args) { throw new NotSupportedException("yPL.M is not here."); }
	}
	internal class yPK {
		public dynamic N(params object[] args) { throw new NotSupportedException("yPK.N is not here."); }
		public dynamic u(params object[] args) { throw new NotSupportedException("yPK.u is not here."); }
		public dynamic M(params object[] args) { throw new NotSupportedException("yPK.M is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("yPK.t is not here."); }
		public dynamic F(params object[] args) { throw new NotSupportedException("yPK.F is not here."); }
		public static dynamic i(object p0) { throw new NotSupportedException("yPK.i is not here."); }
	}
	internal class yAz {
		public yAz(params object[] args) { }
		public dynamic v(object p0, object p1) { throw new NotSupportedException("yAz.v is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("yAz.d is not here."); }
		public static dynamic deh { get { throw new NotSupportedException("yAz.deh is not here."); } }
		public dynamic uI(object p0) { throw new NotSupportedException("yAz.uI is not here."); }
		public static dynamic e(object p0) { throw new NotSupportedException("yAz.e is not here."); }
		public dynamic t(params object[] args) { throw new NotSupportedException("yAz.t is not here."); }
		public dynamic u(object p0) { throw new NotSupportedException("yAz.u is not here."); }
		public dynamic t(object p0) { throw new NotSupportedException("yAz.t is not here."); }
		public dynamic S(object p0) { throw new NotSupportedException("yAz.S is not here."); }
	}
	internal class yVE {
	}
	internal class yOC {
		public dynamic g(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("yOC.g is not here."); }
		public yOC(params object[] args) { }
	}
	internal class yFB {
		public dynamic K(object p0, object p1, object p2) { throw new NotSupportedException("yFB.K is not here."); }
		public dynamic To(object p0) { throw new NotSupportedException("yFB.To is not here."); }
	}
	internal class jh {
		public dynamic r(object p0, object p1, object p2) { throw new NotSupportedException("jh.r is not here."); }
	}
	/// <summary>
	/// The cloud blob client under AzureBlobClient (the library's Azure storage component, which no part holds and no registry
	/// serves): its settings are taken, and the calls that would reach the service (listing, reading, writing,
	/// copying and deleting blobs) are refused.
	/// </summary>
	internal class yVI : Yx, yVr.OI, yVr.Ol, yVr.OY {
		private static Exception Refused() {
			return new NotSupportedException("The cloud storage client is not available: the storage service can't be reached from here.");
		}

		public virtual void Ip(string p_PATH, int p_FORMAT, long p_BYTES) { }
		public virtual void A(byte[] data, string first, string second, string third, bool[] flags) { }
		public virtual void IC(int level, string message, string category) { }
		public virtual void lA(int code) { }
		public virtual void KC() { }
		public virtual void WE(string p_HOST) { }
		public virtual void WI(int p_PORT) { }
		public virtual void WT(string p_USER) { }
		public virtual void WD(string p_PASSWORD) { }
		public virtual void Wl(int p_TYPE) { }
		public virtual void sm(string p_SERVER, int p_PORT) { }
		public virtual void Wn(string p_KERBEROS_SPN) { }
		public virtual void WG(string p_USER) { }
		public virtual void Ws(string p_PASSWORD) { }
		public virtual void Wo(int p_TYPE) { }
		public virtual void WC(bool p_RAISE_ERRORS) { }
		public virtual void DD(int p_TYPE, string p_STORE, string p_PASSWORD, string p_SUBJECT) { }
		public virtual void jV(byte[] p_certificate) { }
		public virtual void WQ(string p_path) { }
		public virtual void DC(int p_TYPE, string p_STORE, string p_PASSWORD, string p_SUBJECT) { }
		public virtual void WV(int p_reason) { }
		public virtual string jW(string p_CONFIG) {
			throw new NotSupportedException("yVI.jW is not here.");
		}
		public dynamic Dn(object p0, object p1, object p2, object p3) { throw new NotSupportedException("yVI.Dn is not here."); }
		public dynamic Px(object p0) { throw new NotSupportedException("yVI.Px is not here."); }
		public dynamic dP(object p0) { throw new NotSupportedException("yVI.dP is not here."); }
		public dynamic i(object p0) { throw new NotSupportedException("yVI.i is not here."); }
		public dynamic iX(object p0, object p1) { throw new NotSupportedException("yVI.iX is not here."); }
		public dynamic Dispose(params object[] args) { throw new NotSupportedException("yVI.Dispose is not here."); }
		public dynamic Yx(object p0) { throw new NotSupportedException("yVI.Yx is not here."); }
		public dynamic iQ(object p0, object p1) { throw new NotSupportedException("yVI.iQ is not here."); }
		public dynamic kV(params object[] args) { throw new NotSupportedException("yVI.kV is not here."); }
		public dynamic Yi(object p0) { throw new NotSupportedException("yVI.Yi is not here."); }
		public dynamic @in(object p0, object p1) { throw new NotSupportedException("yVI.in is not here."); }
		public dynamic L(object p0) { throw new NotSupportedException("yVI.L is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("yVI.d is not here."); }
		public dynamic Pn(object p0) { throw new NotSupportedException("yVI.Pn is not here."); }
		public dynamic k(object p0) { throw new NotSupportedException("yVI.k is not here."); }
		public dynamic Pk(object p0) { throw new NotSupportedException("yVI.Pk is not here."); }
		public dynamic R(object p0) { throw new NotSupportedException("yVI.R is not here."); }
		public dynamic gt(params object[] args) { throw Refused(); }
		public dynamic oR(object p0) { throw new NotSupportedException("yVI.oR is not here."); }
		public dynamic ox(object p0) { throw new NotSupportedException("yVI.ox is not here."); }
		public dynamic ov(object p0) { throw new NotSupportedException("yVI.ov is not here."); }
		public dynamic w(params object[] args) { throw new NotSupportedException("yVI.w is not here."); }
		public dynamic ge(params object[] args) { throw Refused(); }
		public dynamic k(object p0, object p1, object p2, object p3) { throw Refused(); }
		public dynamic iv(object p0, object p1) { throw Refused(); }
		public dynamic F(object p0, object p1, object p2) { throw Refused(); }
		public dynamic PW(object p0) { throw new NotSupportedException("yVI.PW is not here."); }
		public dynamic PG(object p0) { throw Refused(); }
		public dynamic od(object p0) { throw new NotSupportedException("yVI.od is not here."); }
		public dynamic Pc(object p0) { throw Refused(); }
		public dynamic Pm(object p0) { throw Refused(); }
		public virtual void WQ(byte[] p_certificate) { }
		public dynamic S(string p0) { throw new NotSupportedException("yVI.S is not here."); }
		public dynamic e() { throw new NotSupportedException("yVI.e is not here."); }
	}
	internal class Qh {
		public Qh(params object[] args) { }
		public dynamic k(object p0) { throw new NotSupportedException("Qh.k is not here."); }
		public dynamic x(object p0, object p1) { throw new NotSupportedException("Qh.x is not here."); }
		public dynamic d(object p0) { throw new NotSupportedException("Qh.d is not here."); }
		public dynamic j(params object[] args) { throw new NotSupportedException("Qh.j is not here."); }
		public dynamic x(params object[] args) { throw new NotSupportedException("Qh.x is not here."); }
	}
	internal class yFD {
		public virtual void Im(int type, string name, string value) { }
		public virtual void r(string _b, int _m, string _p) { }
		public virtual void lT(string _b, string _c) { }
		public virtual void W(byte[] _L, string _b, string _c, string _y, bool[] _p) { }
		public virtual void os(int type, string name) { }
		public virtual void K(int type, string name, string value) { }
		public virtual void XZ(byte[] bytes) { }
		public virtual void IW(int type, string name, string value) { }
		public virtual void n(int type, string name, string value, long threadId, int count, byte[] bytes, bool[] flags) { }
		public virtual void E(string s, string v, string s1, string s2, string s3, bool flag) { }
		public dynamic yh { get { throw new NotSupportedException("yFD.yh is not here."); } }
	}
	internal interface yV {
	}
	internal class TS {
		public dynamic H(params object[] args) { throw new NotSupportedException("TS.H is not here."); }
		public dynamic q(params object[] args) { throw new NotSupportedException("TS.q is not here."); }
		public dynamic d(object p0, object p1, object p2) { throw new NotSupportedException("TS.d is not here."); }
	}
	internal class xQD {
		public xQD(params object[] args) { }
		public dynamic EWs(object p0) { throw new NotSupportedException("xQD.EWs is not here."); }
		public dynamic P(object p0, object p1, object p2) { throw new NotSupportedException("xQD.P is not here."); }
		public dynamic v(params object[] args) { throw new NotSupportedException("xQD.v is not here."); }
	}
	internal class xD {
		public dynamic K(object p0, object p1, object p2) { throw new NotSupportedException("xD.K is not here."); }
		public dynamic i(params object[] args) { throw new NotSupportedException("xD.i is not here."); }
	}
	internal class xyh {
		public dynamic t(params object[] args) { throw new NotSupportedException("xyh.t is not here."); }
	}
	internal class wC {
		public wC(params object[] args) { }
		public dynamic y(object p0, object p1, object p2) { throw new NotSupportedException("wC.y is not here."); }
		public dynamic i(object p0) { throw new NotSupportedException("wC.i is not here."); }
	}
	internal class yFz {
		public dynamic Pe(object p0) { throw new NotSupportedException("yFz.Pe is not here."); }
		public dynamic Pw(object p0) { throw new NotSupportedException("yFz.Pw is not here."); }
		public dynamic SF(params object[] args) { throw new NotSupportedException("yFz.SF is not here."); }
		public dynamic Pb(object p0) { throw new NotSupportedException("yFz.Pb is not here."); }
		public dynamic jW(object p0) { throw new NotSupportedException("yFz.jW is not here."); }
		public yFz(params object[] args) { }
		public dynamic PD(params object[] args) { throw new NotSupportedException("yFz.PD is not here."); }
		public dynamic bd(object p0) { throw new NotSupportedException("yFz.bd is not here."); }
		public dynamic e(object p0, object p1, object p2) { throw new NotSupportedException("yFz.e is not here."); }
		public dynamic bz(object p0) { throw new NotSupportedException("yFz.bz is not here."); }
		public dynamic H(object p0) { throw new NotSupportedException("yFz.H is not here."); }
		public dynamic bH(object p0) { throw new NotSupportedException("yFz.bH is not here."); }
		public dynamic Dispose(params object[] args) { throw new NotSupportedException("yFz.Dispose is not here."); }
		public dynamic st(object p0) { throw new NotSupportedException("yFz.st is not here."); }
		public dynamic t(object p0) { throw new NotSupportedException("yFz.t is not here."); }
		public dynamic bN(object p0) { throw new NotSupportedException("yFz.bN is not here."); }
		public dynamic PX(object p0) { throw new NotSupportedException("yFz.PX is not here."); }
		public dynamic Pr(params object[] args) { throw new NotSupportedException("yFz.Pr is not here."); }
		public dynamic So(params object[] args) { throw new NotSupportedException("yFz.So is not here."); }
		public dynamic PH(object p0) { throw new NotSupportedException("yFz.PH is not here."); }
	}
}

namespace djo250e {
	internal partial class StorageEntry {
		/// <summary>How an entry's content is read: not at all, as text or as bytes.</summary>
		internal enum ContentKind {
			none,
			text,
			binary
		}
	}
}
