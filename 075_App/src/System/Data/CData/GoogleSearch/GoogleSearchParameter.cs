/*
 * Defines the parameter type that the provider factory and the parameter collection create. Every
 * public constructor first runs the private name-only constructor to apply shared defaults, then
 * overrides type, size, source column or value. Each property override reads and writes through a
 * ParameterBase method instead of a field of this class. Clone copies the same fields the private
 * constructor sets, so a field added to one needs adding to the other.
 */
using System;
using System.Data;
using System.Data.Common;
using App.Sorting;
using global::EvdeFen.Sql;

namespace System.Data.CData.GoogleSearch
{
    public class GoogleSearchParameter : ParameterBase, ICloneable
    {
        /// <summary>
        /// Casting null to string picks the private name-only constructor, so the defaults apply
        /// and no name is set.
        /// </summary>
        public GoogleSearchParameter() : this((string)null)
        {
        }

        public GoogleSearchParameter(string name, DbType dbType) : this(name)
        {
            // Each constructor that takes a DbType also sets J to true; the private constructor
            // leaves J false, and Clone carries it over.
            a = dbType;
            J = true;
        }

        public GoogleSearchParameter(string name, Object value) : this(name)
        {
            // Goes through q, the same call the Value setter uses, instead of assigning a field.
            q((object)value);
        }

        public GoogleSearchParameter(string name, int value) : this(name)
        {
            q((object)value);
        }

        public GoogleSearchParameter(string name, Object value, DbType dbType) : this(name)
        {
            a = dbType;
            J = true;
            q((object)value);
        }

        public GoogleSearchParameter(string name, DbType dbType, int size) : this(name)
        {
            a = dbType;
            J = true;
            bau = size;
        }

        public GoogleSearchParameter(string name, DbType dbType, int size, string sourceColumn) : this(name)
        {
            a = dbType;
            J = true;
            bau = (int) size;
            m = sourceColumn;
        }

        public GoogleSearchParameter(string name, DbType dbType, string sourceColumn) : this(name)
        {
            a = dbType;
            J = true;
            m = sourceColumn;
        }

        /// <summary>
        /// Sets the defaults all public constructors start from: baw and m null, v true, source
        /// version Current, direction Input, DbType Object with J false, and bau -1.
        /// </summary>
        private GoogleSearchParameter(string name)
        {
            T = name;
            baw = (
                 null);
            m = (
                 null);
            v = true;
            bav = (
                DataRowVersion.Current);
            c = (
                ParameterDirection.Input);
            a = (
                DbType.Object);
            J = (
                 false);
            bau = (
                -1);
        }

        public static bool
        IsParam(string name)
        {
            // Passes the check straight to ParameterBase.P.
            return ParameterBase.P(name);
        }

        /// <summary>
        /// Makes a parameter with the same name, then assigns the nine fields directly, skipping
        /// the property setters; reference-type values held in these fields end up shared by both
        /// objects.
        /// </summary>
        public virtual GoogleSearchParameter Clone()
        {
            var clonedParam = new GoogleSearchParameter(T);
            clonedParam.baw = baw;
            clonedParam.m = m;
            clonedParam.v = v;
            clonedParam.bav = bav;
            clonedParam.c = c;
            clonedParam.a = a;
            clonedParam.J = J;
            clonedParam.bau = bau;

            return clonedParam;
        }

        object
        ICloneable.Clone()
        {
            // Returns the typed Clone so both clone paths give the same copy.
            return Clone();
        }

        /// <summary>
        /// Each override from here down is a getter/setter pair forwarding to ParameterBase
        /// methods, with no logic of its own.
        /// </summary>
        public override System.Data.DbType
        DbType
        {
            get
            {
              return j();
            }
            set
            {
              V(value);
            }
        }

        public override System.Data.ParameterDirection
        Direction
        {
          get
          {
            return L();
          }
          set
          {
            w(value);
          }
        }

        public override bool
        IsNullable
        {
          get
          {
            return t();
          }
          set
          {
            j(value);
          }
        }

        public override string
        ParameterName
        {
          get
          {
            return k();
          }
          set
          {
            t(value);
          }
        }

        public override int
        Size
        {
            get
            {
              return A();
            }
            set
            {
              F(value);
            }
        }

        public override string
        SourceColumn
        {
            get
            {
              return h();
            }
            set
            {
              N(value);
            }
        }

        public override bool
        SourceColumnNullMapping
        {
          get
          {
            return F();
          }
          set
          {
            B(value);
          }
        }

        public override System.Data.DataRowVersion
        SourceVersion
        {
            get
            {
              return z();
            }
            set
            {
              e(value);
            }
        }

        public override object
        Value
        {
          get
          {
            return cb();
          }
          set
          {
            q(value);
          }
        }
    }
}
