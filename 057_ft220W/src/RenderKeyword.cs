using System;
using System.IO;

namespace ft220W
{
	internal sealed class RenderKeyword : TNN, TXU, TXw
	{
		public RenderKeyword(TXs keyword)
		{
			this.tag = keyword;
			this.tagName = I.A(keyword);
			this.workingDirectory = tag.T.ebg;
			this.catches = new dQo();

			dQw attributes = keyword.ebl.A();
			while (attributes.VI())
			{
				TXl attribute = (TXl)attributes.eZ();
				string name = attribute.Q();
				string value = attribute.F();

				if (dEU.R(name, "templatedata"))
					templateDataKW = new Tsk(value, this.tag);
				else if (dEU.R(name, "in") || dEU.R(name, "input"))
					inputKW = new Tsk(value, this.tag);
				else if (dEU.R(name, "out") || dEU.R(name, "output"))
					outputKW = new Tsk(value, this.tag);
				else if (dEU.R(name, "to"))
					toKW = new Tsk(value, this.tag);
				else if (dEU.R(name, "saveas"))
					saveAsKW = new Tsk(value, this.tag);
				else if (name.StartsWith("runlocal"))
					runLocal = (value.ToLower().Equals("true") || value.ToLower().Equals("1")); // default is true
				else if (dEU.R(name, "onerror"))
					onError = value;
				else if (name.ToLower().StartsWith("template"))
					templateKW = new Tsk(value, this.tag);
				else
					throw new TXk(this.eg(), "Unknown keyword parameter " + name + ".", this.tag);
			}

			if (templateKW == null && templateDataKW == null)
				throw new TXk(this.eg(), "The parameter template must be specified.", this.tag);

			if (parseError != null)
				throw new TXk(this.eg(), parseError, this.tag);
		}

		private bool runLocal = true; // runlocal property

		public void oY(TNv ENVIRONMENT)
		{
			ENVIRONMENT.GN(tag.ebo);
			ENVIRONMENT.D(this);
			try
			{
				P(this, ENVIRONMENT);
			}
			catch (ENT success)
			{
				ENVIRONMENT.y((TNN)this, success);
				throw;
			}
			finally
			{
				ENVIRONMENT.C((TNN)this);
			}
		}

		public static void P(RenderKeyword thisPtr, TNv ENVIRONMENT)
		{
			TNv destination = ENVIRONMENT;
			TNv startEnvironment = null;
			IProviderStream output = null;

			try
			{
				TgE oldScript = thisPtr.LoadScript(ENVIRONMENT);

				if (ENVIRONMENT.edl.L.t() > 200)
					throw new TXk(thisPtr.eg(), "Unable to render template because scripts circular references.", thisPtr.tag);

				TNC input;
				if (thisPtr.saveAsKW != null) /* We're rendering to a new file */
				{
					string curpath = thisPtr.workingDirectory;
					string filename = Tls.u(ENVIRONMENT, curpath, thisPtr.saveAsKW.G(ENVIRONMENT));
					try
					{
						output = new FileProviderStream(filename);
					}
					catch (FileNotFoundException e)
					{
						throw new TXk(thisPtr.eg(), "Unable to render template because: " + e.Message + ".", thisPtr.tag);
					}

					startEnvironment = ENVIRONMENT.R(thisPtr, null, output);
				}
				else if (thisPtr.toKW != null || (thisPtr.onError != null && oCm.VV(thisPtr.onError, "clear"))) /* We're rendering into a variables or clean the output into catch*/
				{
					output = new MemoryProviderStream();
					startEnvironment = ENVIRONMENT.R(thisPtr, null, output);
				}
				else
					startEnvironment = ENVIRONMENT.R(thisPtr, null, destination.Qo());

				startEnvironment.edl = destination.edl;
				startEnvironment.g = destination.g;

				for (int q = 0; q < startEnvironment.edl.b.B(); q++)
				{
					string varkey = (string)destination.edl.b.v(q);
					if (destination.w.Q(varkey) != null)
						startEnvironment.w.i(varkey, destination.w.Q(varkey));
				}

				/* Transfer input to destination */
				input = startEnvironment.x("_input");
				input.oe(thisPtr.inputItem);

				if (thisPtr.inputKW != null) /* Copying the input (or inputs) to destination (the input parameter is a list) */
				{
					dQo inputsToOutput = Tls.lf(oCm.Af(thisPtr.inputKW.G(ENVIRONMENT)), null);
					for (int k = 0; k < inputsToOutput.B(); k++)
					{
						TNC pinput = ENVIRONMENT.Gu((string)inputsToOutput.A(k));
						if (pinput == null)
							throw new TXk(thisPtr.eg(), "Item " + ((string)inputsToOutput.A(k)) + " used as an input item does not exist.", thisPtr.tag);
						input.oe(pinput);
					}
				}

				if (thisPtr.outputKW != null) /* Copying the output items into the variables of the destination */
				{
					dQo outputToVariable = Tls.lf(oCm.Af(thisPtr.outputKW.G(ENVIRONMENT)), null);
					for (int k = 0; k < outputToVariable.B(); k++)
					{
						TNC poutput = ENVIRONMENT.L((string)outputToVariable.A(k));
						startEnvironment.w.i(poutput.eec, poutput);
					}
				}

				ENVIRONMENT.edl.L.k(oldScript.eh());
				try
				{
					oldScript.oo(startEnvironment);

					if (output is MemoryProviderStream)
					{
						byte[] outputBytes = ((MemoryProviderStream)output).j();
						try
						{
							if (outputBytes != null && outputBytes.Length > 0)
							{
								if (thisPtr.toKW == null)
								{
									ENVIRONMENT.Qo().oa(outputBytes);
								}
								else
								{
									string varname = thisPtr.toKW.G(ENVIRONMENT);
									int posDot = varname.IndexOf('.');
									TNC varContainer = null;
									if (posDot > 0)
									{
										varContainer = ENVIRONMENT.L(dEU.L(varname, 0, posDot));
										varname = dEU.s(varname, posDot + 1);
									}
									else
									{
										varContainer = ENVIRONMENT.v();
									}
									varContainer.YY(varname, Tso.i(outputBytes));
								}
							}
						}
						catch (System.Exception e)
						{
							throw new TXk(thisPtr.eg(), TXp.P(e), thisPtr.tag);
						}
					}
				}
				/* Silence the exception */
				catch (TYp e)
				{
				}
				/* Call the handlers... */
				catch (ENT e)
				{
					bool ret = false;
					try
					{
						ret = thisPtr.D(e, ENVIRONMENT);
					}
					catch (ENT e2)
					{
						thisPtr.pendingException = e2;
					}
					if (!ret)
					{
						/* Last resource, storing the exception in the error variable */
						thisPtr.pendingException = e;
					}
				}
				finally
				{
					ENVIRONMENT.edl.L.R();
					try
					{
						thisPtr.A(ENVIRONMENT);
					}
					finally
					{
						if (thisPtr.pendingException != null)
						{
							ENT ex = thisPtr.pendingException;
							thisPtr.pendingException = null;
							throw ex;
						}
					}
				}
			}
			finally
			{
				if (output != null)
				{
					try
					{
						output.eJ();
					}
					catch (IOException ex)
					{
						/* Silently pass this error. */
					}
				}
			}
		}

		protected internal void A(TNv ENVIRONMENT)
		{
			if (this.finallyHandler != null)
			{
				this.finallyHandler(ENVIRONMENT);
			}
			else if (c != null)
			{
				c.oY(ENVIRONMENT);
			}
		}

		protected internal bool D(ENT exception, TNv ENVIRONMENT)
		{
			if (catchHandler != null)
			{
				return this.catchHandler(exception, ENVIRONMENT);
			}
			else
			{
				for (int q = 0; q < catches.B(); q++)
				{
					TYz kw = (TYz)catches.A(q);
					kw.R(exception);
					kw.oY(ENVIRONMENT);
					if (kw.m())
					{
						return true;
					}
				}
			}
			return false;
		}

		private TgE LoadScript(TNv v)
		{
			TgE ret = null;
			if (templateDataKW != null)
			{
				string templateData = templateDataKW.G(v);
				ret = new TsN((string)null);
				((TsN)ret).B(workingDirectory, null, templateData, null, null);
			}
			else
			{
				string curdir = workingDirectory;
				string template = templateKW.G(v);

				bool forceTemplateEngine = false;
				if (template.StartsWith("template://"))
				{
					forceTemplateEngine = true;
					template = dEU.s(template, "template://".Length);
				}
				if (template.StartsWith("compiled://"))
				{
					template = dEU.s(template, "compiled://".Length);
				}

				template = Tls.P(template, inputItem);

				if (!forceTemplateEngine && template != null)
				{
					if (template.EndsWith(".xlsx") || template.EndsWith(".xltx")) // auto detect spreadsheet templates
					{
						forceTemplateEngine = true;
					}
				}

				string template0 = template;
				if (template.IndexOf('~') != -1)
				{
					template = Tls.lK(v, template);
				}
				else if (curdir != null)
				{
					template = Tls.u(v, curdir, template);
				}

				if (!runLocal)
				{
					curdir = Tls.A(template);
				}

				if (forceTemplateEngine)
				{
					IProviderStream inp = v == null ? null : v.R(template);
					if (inp != null)
					{
						ret = new TmU(template, new dQE(template).G());
						((TmU)ret).P(inp); // If the previous code already loaded the file or have it in a variable.
					}
					else
					{
						ret = new TmU(template, curdir);
						((TmU)ret).i();
					}
				}
				else
				{
					if (!Tlz.B(1))
					{
						ret = Tls.L(v, template, curdir);
					}

					if (ret == null)
					{
						ret = Tls.W(v, template, curdir, template);
					}
					if (ret == null)
					{
						ret = Tls.L(v, template, curdir);
					}
					if (ret == null)
					{
						TsN file = new TsN(template, curdir);
						if (!file.t())
						{
							throw new ENT("mirorel:parse", "The file '" + template0 + "' does not exist.");
						}
						file.D();
						ret = file;
					}
				}
			}
			return ret;
		}

		public void oh(TXs subtag)
		{
			if (subtag.q is TYz) // catch
			{
				this.tag.n(subtag);
				catches.D(subtag.q);
			}
			else if (subtag.q is Tsg)
			{
				if (c == null)
				{
					c = (Tsg)subtag.q;
				}
				else
				{
					throw new TXk(TNm.O(this.eg(), "script"), TNm.O(this.eg(), "finally") + " can not be repeated within a " + TNm.O(this.eg(), "script") + " section.", this.tag);
				}
				this.tag.n(subtag);
			}
			else
			{
				parseError = "Only " + TNm.O(this.eg(), "catch") + " or " + TNm.O(this.eg(), "finally") + " may be used within " + this.eg() + ".";
			}
		}

		public void XI(TNv v, TNC envRoot)
		{
			// No running objects to be renamed.
		}

		private string tagName;
		private TXs tag; /* the xml tag script */
		private Tsk templateKW;
		private Tsk templateDataKW;
		private Tsk inputKW;
		private Tsk outputKW;
		private Tsk toKW;
		private Tsk saveAsKW;
		internal Tsg c;
		private dQo catches = new dQo();
		private TNC inputItem = new TNC("mirorel:render input item");
		private string parseError = null;
		private string onError;
		private ENT pendingException = null;
		private string workingDirectory;
		private TXh finallyHandler = null;

		private TXB catchHandler = null;

		public string eg()
		{
			return this.tagName;
		}

		/* 3th phase compile */
		public void og(TlC cc)
		{
			if (cc is Tlp)
			{
				this.CompileJava((Tlp)cc);
			}
			else
			{
				cc.E(eg());
			}
		}

		private void CompileJava(Tlp jvc)
		{
			if (tag != null)
			{
				jvc.y(tag).i();
			}

			jvc.O("MIRORELRenderKeyWord.Exec(");
			jvc.A("MIRORELRenderKeyWord", eg(), templateKW, templateDataKW, inputKW, outputKW, toKW, saveAsKW, onError, runLocal, "getWorkingDirectory()");
			if (c != null || catches.B() > 0)
			{
				jvc.H(1).O("/*@*/) {/*@*/").i().s();
				if (catches.B() > 0)
				{
					jvc.O("/*@*/protected boolean execCatches/*@*//*#, delegate#*/(MIRORELException " + jvc.D("exr") + ", MIRORELIntContext ").O(jvc.k()).O(") throws MIRORELException {").i().s();
					jvc.O("boolean ").O(jvc.D("caughtEx")).O(" = false").v();

					for (int q = 0; q < catches.B(); q++)
					{
						((TYz)catches.A(q)).og(jvc);
					}

					jvc.O("return ").O(jvc.x("caughtEx")).v();
					jvc.L().O("}").i();
					jvc.B("caughtEx");
					jvc.B("exr");
					jvc.u();
				}
				else
				{
					jvc.O("/*#, null#*/");
				}
				if (c != null)
				{
					jvc.O("/*@*/protected void execFinally/*@*//*#, delegate#*/(MIRORELIntContext ").O(jvc.k()).O(") throws MIRORELException {").i().s();
					c.og(jvc);
					jvc.L().O("}").i();
					jvc.u();
				}
				else
				{
					jvc.O("/*#, null#*/");
				}
				jvc.L().O("/*@*/}/*@*//*#)#*/");
			}
			else
			{
				jvc.H(1).O("/*#, null, null#*/)");
			}
			jvc.O(", ");
			jvc.P().O(")").v();
		}

		internal static TNm I = new TNm("render", "mirorel:render", "api:render", "arc:render");
	}
}
