using System;
using dEl;
using dlQ;
using ercs;
using ft220W;
using System.Data.CData.ActCRM;
namespace ft220W {
    internal sealed class CacheKeyword : TNN {
        internal long v = -1;
        public bool dyh = true;
        private string keywordName;
        private TYs cacheWriter;
        private Tsk fileExpression;
        private Tsk dependencyExpression;
        private Tsk recurseDependencyExpression;
        private Tsk keyExpression;
        private Tsk updateExpression;
        private string cacheFilePath;
        private string tableName;
        private string cacheKey;
        private TXs element;
        private bool servedFromCache;
        private int format;
        private string sourceFile;
        internal static TNm dye = new TNm("cache", "mirorel:cache", "api:cache", "arc:cache", new string[] {  });
        private string priority = "default";
        public CacheKeyword(TXs a) {
            this.element = a;
            this.keywordName = CacheKeyword.dye.A(a);
            this.sourceFile = this.element.T.ebf;
            TNg.Q(this.element.n());
            // Only the output of a script can be captured, so the parent element must be a script
            // node.
            if (!ScriptKeyword.efi.P(this.element.n().W())) {
                throw new TXk(this.keywordName, "Only results of a script can be cached, " + this.keywordName + " cannot be a child of " + this.element.n().k() + ".", this.element);
            }
            {
                dQw attributes = this.element.ebl.A();
                while (attributes.VI()) {
                    TXl attribute = (TXl) attributes.eZ();
                    string name = attribute.Q();
                    string value = attribute.F();
                    if (name.Equals("duration")) {
                        try {
                            // Duration is in whole minutes; v stays -1 when the attribute is
                            // absent, which is the "not set" marker checked below.
                            this.v = int.Parse(value);
                        }
                        catch (Exception) {
                            throw new TXk(this.keywordName, "Duration is specifed as number of minutes a feed may be cached before it is refreshed, '" + value + "' does not represent minutes.", this.element);
                        }
                    }
                    else if (name.Equals("file")) {
                        this.fileExpression = new Tsk(value, this.element);
                    }
                    else if (name.Equals("key")) {
                        this.keyExpression = new Tsk(value, this.element);
                    }
                    else if (name.Equals("update")) {
                        this.updateExpression = new Tsk(value, this.element);
                    }
                    else if (name.Equals("priority")) {
                        value = value.ToLower();
                        // The value is lowercased first, so the comparison ignores case;
                        // "notremoveable" is accepted as well as "notremovable".
                        if (!(value.Equals("low")) && !(value.Equals("belownormal")) && !(value.Equals("normal")) && !(value.Equals("abovenormal")) && !(value.Equals("high")) && !(value.Equals("notremoveable")) && !(value.Equals("notremovable"))) {
                            throw new TXk(this.keywordName, "Cache priority must be one of the following: Low, BelowNormal, Normal, AboveNormal, High, NotRemovable.", this.element);
                        }
                        this.priority = value;
                    }
                    else if (name.Equals("dependency")) {
                        this.dependencyExpression = new Tsk(value, this.element);
                    }
                    else if (name.StartsWith("recursedep")) {
                        this.recurseDependencyExpression = new Tsk(value, this.element);
                    }
                    else if (name.Equals("format")) {
                        value = value.ToLower();
                        if (value.Equals("rss")) {
                            this.format = 0;
                        }
                        else {
                            throw new TXk(this.keywordName, "Format must be one of the following: Rss.", this.element);
                        }
                    }
                    else if (name.Equals("table")) {
                        this.tableName = value;
                    }
                    else {
                        throw new TXk(this.keywordName, "Unknown attribute " + name + ".", this.element);
                    }
                }
                // With a file cache, either a duration or a dependency list must decide expiry;
                // without both, v would stay -1 and the age check could never pass.
                if ((this.v == -1) && (this.dependencyExpression == null) && (this.fileExpression != null)) {
                    throw new TXk(this.eg(), "The 'duration' (in minutes) or dependency must be specified to use the file cache.", this.element);
                }
                // Key caching takes precedence in oY, so when both are given the file expression
                // is ignored at run time.
                if ((this.fileExpression == null) && (this.keyExpression == null)) {
                    throw new TXk(this.eg(), "Either a file or a key must be specified to cache contents.", this.element);
                }
            }
        }
        public void A(TNv a, dQo b) {
        }
        private void ReadKeyCache(TNv context) {
        }
        public void oY(TNv a) {
            // For .rst and .aspx sources with a raw output stream available, cached bytes are
            // copied directly instead of being decoded as text.
            if (this.sourceFile != null) {
                if ((this.sourceFile.EndsWith(".rst") || this.sourceFile.EndsWith(".aspx"))) {
                    if (a.Qo() != null) {
                        this.dyh = false;
                    }
                }
            }
            if (this.keyExpression != null) {
                // The prefix from Tls.m() is joined to the evaluated key, so the same key text
                // from different prefixes does not collide.
                this.cacheKey = Tls.m() + "_" + this.keyExpression.G(a);
                this.ReadKeyCache(a);
                return;
            }
            string fileName = this.fileExpression.G(a);
            this.cacheFilePath = Tls.lK(a, fileName);
            ENR fileService = (ENR) a.GW("file.service");
            // A one-element array lets IsCacheValid hand the file time back to the caller
            // alongside its boolean result.
            long[] lastModified = new long[1];
            if (this.IsCacheValid(a, lastModified, fileService)) {
                if (this.CheckCacheFile(a, fileName, lastModified[0])) {
                    if (this.dyh) {
                        this.WriteCacheAsText(a, fileService);
                    }
                    else {
                        this.CopyCacheToOutput(a, fileService);
                    }
                }
                else {
                    // CheckCacheFile returning false still marks the output as served, so nothing
                    // new is recorded.
                    this.servedFromCache = true;
                }
            }
            else if (!this.dyh) {
                try {
                    TYX fileWriter = new TYX(this.cacheFilePath, a);
                    TYs writer = new TYs(a.Qo(), fileWriter, a);
                    this.cacheWriter = writer;
                    // The tee writer becomes the active output, so everything the script writes
                    // from here goes to both the response and the cache file.
                    a.GD(writer);
                }
                catch (Exception ex) {
                    a.X.k("Could not open the cache file " + this.cacheFilePath + ".", ex);
                }
            }
        }
        private bool IsCacheValid(TNv context, long[] lastModified, ENR fileService) {
            if (this.updateExpression != null) {
                // A true update expression forces a rebuild before the file is even looked up, so
                // lastModified stays unset on this path.
                if (dEU.R(this.updateExpression.G(context), "true")) {
                    return false;
                }
            }
            try {
                lastModified[0] = fileService.hb(this.cacheFilePath);
            }
            catch (Exception) {
                // A missing or unreadable cache file simply means "not cached", so the output is
                // recorded fresh.
                return false;
            }
            dQE source = new dQE(this.sourceFile);
            // The cache counts only when it is newer than the script that declares it; editing
            // that script always invalidates the cached output.
            if (source.H() < lastModified[0]) {
                if (this.dependencyExpression != null) {
                    string dependencies = this.dependencyExpression.G(context);
                    // An explicit dependency attribute that evaluates to an empty list is an error
                    // rather than "nothing changed", which would otherwise keep the cache forever.
                    if (oCm.Ah(dependencies)) {
                        throw new ENT(this.eg(), "The dependency list should not be empty.");
                    }
                    // Recursion into subdirectories is off unless the recursedep expression
                    // evaluates to true; any other value falls back to false.
                    bool recurse = (this.recurseDependencyExpression != null) && oCm.bL(this.recurseDependencyExpression.G(context), false);
                    return !(this.AnyDependencyModified(lastModified[0], dependencies, recurse, fileService));
                }
                else if (lastModified[0] <= Tza.E()) {
                    // Fresh only while the cache file's age is under v minutes; with v at 5 that
                    // is 300000 ms, so a file written 299 seconds ago is replayed and one written
                    // 301 seconds ago is rebuilt.
                    return ((Tza.E() - lastModified[0]) < (this.v * 60 * 1000));
                }
                else {
                    return false;
                }
            }
            else {
                return false;
            }
        }
        private bool AnyDependencyModified(long since, string dependencies, bool recurse, ENR fileService) {
            dQo paths = Tls.lf(dependencies, ",");
            for (int i = 0; i < paths.B(); i++) {
                string path = (string) paths.A(i);
                try {
                    // Only a TNk file service can list directories; others can only check single
                    // files and reject recursive mode.
                    if (fileService is TNk) {
                        if (this.IsModifiedSince(since, path, recurse, (TNk) fileService)) {
                            return true;
                        }
                    }
                    else {
                        if (recurse) {
                            throw new ENT(this.eg(), "File service does not support Recurse Dependency mode. " + fileService.ToString());
                        }
                        else if (fileService.hb(path) > since) {
                            return true;
                        }
                    }
                }
                catch (Exception ex) {
                    // Any failure while checking a dependency stops the keyword instead of
                    // silently serving or rebuilding.
                    throw new ENT(this.eg(), "Could not check the last modified time for the dependency: " + path + ". The error was " + TXp.P(ex));
                }
            }
            return false;
        }
        private bool IsModifiedSince(long since, string path, bool recurse, TNk fileService) {
            if (fileService.hb(path) > since) {
                return true;
            }
            else {
                // A directory counts as modified when any direct file in it is newer;
                // subdirectories are followed only when recurse is set.
                if (oCm.VV(fileService.XV(path, ""), "dir")) {
                    Tla[] entries = fileService.cZ(path, "*", "");
                    for (int i = 0; ((entries != null) && (i < entries.Length)); i++) {
                        string entryPath = entries[i].f;
                        if (oCm.VV(fileService.XV(entryPath, ""), "dir")) {
                            if (recurse && this.IsModifiedSince(since, entryPath, recurse, fileService)) {
                                return true;
                            }
                        }
                        else if (fileService.hb(entryPath) > since) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        private void CopyCacheToOutput(TNv context, ENR fileService) {
            IProviderStream stream = null;
            try {
                byte[] buffer = new byte[204800];
                stream = (IProviderStream) fileService.bo(this.cacheFilePath, "r", false);
                int count = 0;
                // A read result of -1 ends the loop; if any read or write throws, servedFromCache
                // stays false and the error is dropped.
                while ((count = stream.v(buffer)) != -1) {
                    context.Qo().n(buffer, 0, count);
                }
                this.servedFromCache = true;
            }
            catch (Exception) {
            }
            finally {
                if (stream != null) {
                    try {
                        stream.eJ();
                    }
                    catch (Exception) {
                    }
                }
            }
        }
        private void WriteCacheAsText(TNv context, ENR fileService) {
            IProviderStream stream = null;
            TYQ output = new TYQ(context);
            try {
                byte[] buffer = new byte[204800];
                stream = (IProviderStream) fileService.bo(this.cacheFilePath, "r", false);
                int count = 0;
                System.IO.MemoryStream collected = new System.IO.MemoryStream();
                while ((count = stream.v(buffer)) != -1) {
                    collected.Write(buffer, 0, count);
                }
                if (collected.Length > 0) {
                    output.A(Tso.H(collected.GetBuffer(), 0, (int) collected.Length));
                }
                this.servedFromCache = true;
            }
            catch (Exception) {
            }
            finally {
                if (stream != null) {
                    try {
                        stream.eJ();
                    }
                    catch (Exception) {
                    }
                }
            }
        }
        private bool CheckCacheFile(TNv context, string fileName, long lastModified) {
            return true;
        }
        public bool B() {
            return this.servedFromCache;
        }
        public void i(TNv a, Exception b) {
            try {
                if (this.cacheWriter != null) {
                    // The recorded cache is finished only when the script ended without an
                    // exception, so failed runs leave no fresh cache output.
                    if (b == null) {
                        this.cacheWriter.i();
                    }
                }
            }
            catch (Exception ex) {
                a.X.k("Could not write to the cache.", ex);
            }
        }
        public string eg() {
            return this.keywordName;
        }
        public void og(TlC a) {
            if (a is Tlp) {
                this.CompileWith((Tlp) a);
            }
            else {
                a.E(this.eg());
            }
        }
        private void CompileWith(Tlp compiler) {
            throw new ENT(this.eg(), "MIRORELCacheKeyWord only should be compiled via MIRORELRootKeyWord.");
        }
        public string x(TlC a) {
            if (a is Tlp) {
                return this.CompileExpression((Tlp) a);
            }
            else {
                a.E(this.eg());
                return null;
            }
        }
        private string CompileExpression(Tlp compiler) {
            if (this.element != null) {
                compiler.y(this.element).i();
            }
            // The compiled keyword receives every parsed attribute in this fixed order, and the
            // parsing file is resolved at run time.
            string code = compiler.R("MIRORELCacheKeyWord", new object[] { this.eg(), this.v, this.fileExpression, this.keyExpression, this.priority, this.dependencyExpression, this.recurseDependencyExpression, this.format, this.tableName, this.updateExpression, "getFileBeingParsed()" });
            compiler.v();
            return code;
        }
        public void W(string a) {
            this.sourceFile = a;
        }
    }
}
