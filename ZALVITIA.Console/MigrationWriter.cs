/*
 * Generates the C# source of one FluentMigrator migration class from a CatalogDefinition and
 * writes it to a file through the StreamWriter base. Write emits the usings and namespace, the
 * class header with its attributes, an Up method and a Down method, then closes both blocks, so
 * the begin and end helpers must stay paired. Up creates schemas, tables, unique constraints,
 * foreign keys and indexes; Down deletes foreign keys, unique constraints, tables and schemas.
 * Each section walks schemas and then tables sorted by name, so the same catalog yields the same
 * text. The settable properties are read while writing and must be set before Write is called.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ZALVITIA.Console
{
    /// <summary>
    /// Inheriting StreamWriter means every WriteLine here goes straight to the target file; the
    /// caller must dispose the writer so the buffered text is flushed.
    /// </summary>
    internal class MigrationWriter : StreamWriter
    {
        public string ClassName { get; set; }
        public string Namespace { get; set; }
        /// <summary>
        /// Written as the number in the [Migration(...)] attribute, which FluentMigrator uses to
        /// order migrations.
        /// </summary>
        public long MigrationNo { get; set; }
        /// <summary>
        /// Profile and Tags are optional; when null, empty or whitespace the matching attribute is
        /// left out.
        /// </summary>
        public string Profile { get; set; }
        /// <summary>
        /// A comma-separated list that GetTags splits, trims and quotes.
        /// </summary>
        public string Tags { get; set; }

        /// <summary>
        /// One tab per nesting level of the emitted code: class in namespace, methods in class,
        /// statements in methods, and chained fluent calls one level deeper than the statement they
        /// continue.
        /// </summary>
        private const string IndentClass = "\t";
        private const string IndentMethod = "\t\t";
        private const string IndentLineCreate = "\t\t\t";
        private const string IndentLineWith = "\t\t\t\t";

        /// <summary>
        /// With append true the output is added to the end of an existing file; with false the file
        /// is created or overwritten.
        /// </summary>
        public MigrationWriter(string path, bool append)
            : base(path, append)
        { }

        /// <summary>
        /// Sole public entry point; the calls below produce the whole file from top to bottom in
        /// this order.
        /// </summary>
        public void Write(CatalogDefinition catalog)
        {
            WriteNamespaceBegin();

            WriteClassBegin();
            WriteMethodUp(catalog);
            WriteMethodDown(catalog);
            WriteClassEnd();

            WriteNamespaceEnd();
        }

        /// <summary>
        /// Turns Tags into a list of C# string literals for the Tags attribute; for example "a, b"
        /// becomes "a", "b" once each item is trimmed.
        /// </summary>
        protected string GetTags()
        {
            var result = new StringBuilder();
            // Each item is appended with a trailing ", " separator, so the loop leaves one extra
            // separator at the end.
            foreach(var item in Tags.Split(','))
            {   result.AppendFormat("\"{0}\", ", item.Trim());
            }
            // Drops that final ", " (two characters); for example "\"a\", " of length 5 becomes
            // "\"a\"".
            if(result.Length > 3)
            { result.Length -= 2;
            }

            return result.ToString();
        }

        protected void WriteClassBegin()
        {
            // MigrationNo goes through the format overload of WriteLine, so the number appears
            // unquoted as the attribute argument.
            WriteLine(IndentClass + "[Migration({0})]", MigrationNo);
            // Profile and Tags attributes are written only when set, directly under Migration and
            // above the class declaration.
            if(!string.IsNullOrWhiteSpace(Profile))
            { WriteLine(string.Format(IndentClass + "[Profile(\"{0}\")]", Profile));
            }
            if(!string.IsNullOrWhiteSpace(Tags))
            { WriteLine(string.Format(IndentClass + "[Tags({0})]", GetTags()));
            }
            // Without a ClassName the generated class is named Step1.
            if (string.IsNullOrWhiteSpace(ClassName))
            { WriteLine(IndentClass + "public class Step1 : FluentMigrator.Migration");
            }
            else
            { WriteLine(string.Format(IndentClass + "public class {0} : FluentMigrator.Migration", ClassName));
            }
            // This brace is closed by WriteClassEnd after Up and Down have been written.
            WriteLine(IndentClass + "{");
        }

        protected void WriteClassEnd()
        {
            WriteLine(IndentClass + "}");
        }

        /// <summary>
        /// Emits one .WithColumn(...) line of a Create.Table chain: the name, the type text from
        /// GetTypeMSSQL, then Identity, nullability and PrimaryKey in that order.
        /// </summary>
        protected void WriteCodeCreateColumn(ColumnDefinition cd, bool lastColumn)
        {
            var result = new StringBuilder();

            result.AppendFormat(".WithColumn(\"{0}\")", cd.ColumnName);
            result.Append(cd.GetTypeMSSQL());
            if(cd.IsIdentity)
            { result.Append(".Identity()");
            }
            // Nullability is always stated, with NotNullable() whenever the column is not
            // nullable.
            if(cd.IsNullable)
            { result.Append(".Nullable()");
            }
            else
            { result.Append(".NotNullable()");
            }
            if(cd.IsPrimaryKey)
            { result.Append(".PrimaryKey()");
            }

            // The semicolon on the last column ends the whole Create.Table statement opened by
            // WriteCodeCreateTable; earlier columns leave the chain open.
            if(lastColumn)
            { result.Append(";");
            }

            WriteLine(IndentLineWith + result);
        }

        /// <summary>
        /// Writes one Create.ForeignKey statement per foreign key across all schemas and tables,
        /// wrapped in a #region.
        /// </summary>
        protected void WriteCodeCreateConstraint(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Create Foreign Keys");
            // Counts across all tables so a blank line separates consecutive statements but none
            // comes before the first.
            var count = 0;
            foreach(var schema in catalog.SchemaDefinitions.Values.OrderBy(x => x.SchemaName))
            {
                foreach (var table in schema.TableDefinitions.Values.OrderBy(x => x.TableName))
                {
                    foreach(var cd in table.ConstraintDefinitions.Values.Where(x => x.Type == ConstraintType.ForeignKey).OrderBy(x => x.ConstraintName))
                    {
                        count++;
                        if(count != 1)
                        { WriteLine();
                        }

                        WriteLine(IndentLineCreate + string.Format("Create.ForeignKey(\"{0}\")", cd.ConstraintName));
                        // The detail writer adds the FromTable and ToTable lines that complete
                        // this statement.
                        WriteCodeCreateConstraintDetail(cd);
                    }
                }
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// Builds the FromTable and ToTable lines of one foreign key from its detail rows, each
        /// pairing a referencing column with a referenced column by ordinal position.
        /// </summary>
        protected void WriteCodeCreateConstraintDetail(ConstraintDefinition cd)
        {
            var fromTable = new StringBuilder(IndentLineWith);
            var toTable   = new StringBuilder(IndentLineWith);

            // A column is added only when its position is higher than the last one added on that
            // side, starting from 1, so repeated rows for a position already written add nothing.
            var count = 0;
            var lastTablePosition = 1;
            var lastForeignKeyPosition = 1;
            foreach(var detail in cd.ConstraintDetails.Values.OrderBy(x => x.TableOrdinalPosition).ThenBy(x => x.ForeignKeyOrdinalPosition))
            {
                count++;
                // The first row supplies the table, schema and first column for both sides.
                if(count == 1)
                {
                    fromTable.AppendFormat(".FromTable(\"{0}\").InSchema(\"{1}\").ForeignColumns(\"{2}\""
                                    , detail.TableTableName
                                    , detail.TableSchemaName 
                                    , detail.TableColumnName);
                    toTable.AppendFormat(".ToTable(\"{0}\").InSchema(\"{1}\").PrimaryColumns(\"{2}\""
                                        , detail.ForeignKeyTableName
                                        , detail.ForeignKeySchemaName
                                        , detail.ForeignKeyColumnName);
                }
                else
                {
                    // Trace: rows sorted as (1,1),(1,2),(2,1),(2,2) with columns a,b referencing
                    // x,y: (1,2) adds only y, (2,1) adds only b, (2,2) adds nothing, giving
                    // ForeignColumns("a", "b") and PrimaryColumns("x", "y").
                    if(detail.TableOrdinalPosition > lastTablePosition)
                    {
                        fromTable.AppendFormat(", \"{0}\"", detail.TableColumnName);
                        lastTablePosition = detail.TableOrdinalPosition;
                    }
                    if(detail.ForeignKeyOrdinalPosition > lastForeignKeyPosition)
                    {
                        toTable.AppendFormat(", \"{0}\"", detail.ForeignKeyColumnName);
                        lastForeignKeyPosition = detail.ForeignKeyOrdinalPosition;
                    }
                }
            }
            
            // Closes the ForeignColumns argument list; the ToTable line closes PrimaryColumns and
            // ends the statement with a semicolon.
            fromTable.Append(")");
            toTable.Append(");");

            WriteLine(fromTable);
            WriteLine(toTable);
        }

        /// <summary>
        /// Only non-unique, non-primary-key indexes go here. Unique ones are written as unique
        /// constraints and primary keys come from the column definitions.
        /// </summary>
        protected void WriteCodeCreateIndex(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Create Indexes");
            // As in the other create sections, the count only decides the blank lines between
            // statements.
            var count = 0;
            foreach(var schema in catalog.SchemaDefinitions.Values.OrderBy(x => x.SchemaName))
            {
                foreach(var table in schema.TableDefinitions.Values.OrderBy(x => x.TableName))
                {
                    foreach(var id in table.IndexDefinitions.Values.Where(x => !x.IsPrimaryKey && !x.IsUnique)
                                                                   .OrderBy(x => x.IndexName))
                    {
                        count++;
                        if(count != 1)
                        { WriteLine();
                        }

                        WriteLine(IndentLineCreate + string.Format("Create.Index(\"{0}\")", id.IndexName));
                        WriteLine(IndentLineWith + string.Format(".OnTable(\"{0}\").InSchema(\"{1}\")", id.TableName, id.SchemaName));
                        // Details with a nonzero OrdinalPosition are key columns, written in
                        // position order; those at position 0 are written afterwards as Include
                        // columns, sorted by name.
                        foreach(var dtl in id.IndexDetails.Values.Where(x => x.OrdinalPosition != 0).OrderBy(x => x.OrdinalPosition))
                        {   WriteCodeCreateIndexDetail(dtl);
                        }
                        // WithOptions comes after the key columns and before the Include and
                        // cluster calls.
                        WriteCodeCreateIndexOptions(id);
                        foreach(var dtl in id.IndexDetails.Values.Where(x => x.OrdinalPosition == 0).OrderBy(x => x.ColumnName))
                        {   WriteCodeCreateIndexInclude(dtl);
                        }
                        // Ends the Create.Index statement with ';', after Clustered() or
                        // NonClustered() as the index is.
                        WriteCodeCreateIndexCluster(id);
                    }
                }
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// Any index type other than Clustered is written as NonClustered(); the trailing semicolon
        /// closes the Create.Index statement.
        /// </summary>
        protected void WriteCodeCreateIndexCluster(IndexDefinition id)
        {
            var code = new StringBuilder();

            if(id.Type == IndexType.Clustered)
            { code.Append(IndentLineWith + ".Clustered()");
            }
            else
            { code.Append(IndentLineWith + ".NonClustered()");
            }
            code.Append(";");

            WriteLine(code);
        }

        /// <summary>
        /// Writes one key column with its sort direction; Ascending() is written explicitly
        /// whenever IsDescending is false.
        /// </summary>
        protected void WriteCodeCreateIndexDetail(IndexDetail dtl)
        {
            var code = new StringBuilder();

            code.Append(IndentLineWith + string.Format(".OnColumn(\"{0}\")", dtl.ColumnName));
            if(dtl.IsDescending)
            { code.Append(".Descending()");
            }
            else
            { code.Append(".Ascending()");
            }

            WriteLine(code);
        }

        /// <summary>
        /// Writes one included, non-key column of the index.
        /// </summary>
        protected void WriteCodeCreateIndexInclude(IndexDetail dtl)
        {
            var code = new StringBuilder();

            code.Append(IndentLineWith + string.Format(".Include(\"{0}\")", dtl.ColumnName));

            WriteLine(code);
        }

        /// <summary>
        /// Writes the WithOptions() call that the Include and Clustered or NonClustered calls
        /// follow in the emitted chain.
        /// </summary>
        protected void WriteCodeCreateIndexOptions(IndexDefinition id)
        {
            var code = new StringBuilder();

            code.Append(IndentLineWith + ".WithOptions()");

            WriteLine(code);
        }

        /// <summary>
        /// One Create.Schema line per schema, sorted by name.
        /// </summary>
        protected void WriteCodeCreateSchema(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Create Schemas");
            // dbo is skipped because SQL Server databases already have it; WriteCodeDeleteSchema
            // skips it as well, so Down never drops it.
            foreach(var schema in catalog.SchemaDefinitions.Values.Where(x => x.SchemaName != "dbo")
                                                                  .OrderBy(x => x.SchemaName))
            {
                WriteLine(string.Format(IndentLineCreate + "Create.Schema(\"{0}\");", schema.SchemaName));
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// Writes a Create.Table statement per base table, with one WithColumn line per column in
        /// OrdinalPosition order.
        /// </summary>
        protected void WriteCodeCreateTable(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Create Tables");
            var count = 0;
            foreach(var schema in catalog.SchemaDefinitions.Values.OrderBy(x => x.SchemaName))
            {
                // Views and VersionInfo, the table FluentMigrator uses by default to record
                // applied migrations, are skipped; WriteCodeDeleteTable uses the same filter so
                // Down drops the tables Up created.
                foreach(var table in schema.TableDefinitions.Values.Where(x => x.Type == TableType.BaseTable && x.TableName != "VersionInfo")
                                                                   .OrderBy(x => x.TableName))
                {
                    count++;
                    if(count != 1)
                    { WriteLine(string.Empty);
                    }

                    WriteLine(string.Format(IndentLineCreate + "Create.Table(\"{0}\").InSchema(\"{1}\")", table.TableName, schema.SchemaName));
                    var columnCount = 0;
                    foreach(var cd in table.ColumnDefinitions.Values.OrderBy(x => x.OrdinalPosition))
                    {
                        columnCount++;
                        // Passing whether this is the last column lets WriteCodeCreateColumn end
                        // the statement; with three columns only the third gets the semicolon.
                        WriteCodeCreateColumn(cd, columnCount == table.ColumnDefinitions.Count);
                    }
                }
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// These are the same unique indexes that WriteCodeCreateIndex excludes, so each index
        /// appears in exactly one of the two sections.
        /// </summary>
        protected void WriteCodeCreateUniqueConstraint(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Create Unique Constraints");
            var count = 0;
            foreach(var schema in catalog.SchemaDefinitions.Values.OrderBy(x => x.SchemaName))
            {
                foreach(var table in schema.TableDefinitions.Values.OrderBy(x => x.TableName))
                {
                    // Selects unique indexes that are not the primary key; primary keys are set on
                    // the column lines instead.
                    foreach(var id in table.IndexDefinitions.Values.Where(x => !x.IsPrimaryKey && x.IsUnique)
                                                                   .OrderBy(x => x.IndexName))
                    {
                        count++;
                        if(count != 1)
                        { WriteLine();
                        }

                        WriteLine(IndentLineCreate + string.Format("Create.UniqueConstraint(\"{0}\")", id.IndexName));
                        WriteLine(IndentLineWith + string.Format(".OnTable(\"{0}\").WithSchema(\"{1}\")", id.TableName, id.SchemaName));
                        // One column uses .Column; several are joined into one comma-separated
                        // literal that the emitted code splits at run time, so columns A and B by
                        // OrdinalPosition give .Columns("A,B".Split(',')).
                        if(id.IndexDetails.Count == 1)
                        { WriteLine(IndentLineWith + string.Format(".Column(\"{0}\");", id.IndexDetails.FirstOrDefault().Value.ColumnName));
                        }
                        else
                        { WriteLine(IndentLineWith + string.Format(".Columns(\"{0}\".Split(','));"
                                   , string.Join(",", id.IndexDetails.OrderBy(x => x.Value.OrdinalPosition)
                                                                     .Select(x => x.Value.ColumnName)
                                                                     .ToArray())));
                        }
                    }
                }
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// One Delete.ForeignKey line per foreign key, with the same selection and order as
        /// WriteCodeCreateConstraint but no blank lines between them.
        /// </summary>
        protected void WriteCodeDeleteConstraint(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Delete Foreign Keys");
            foreach(var schema in catalog.SchemaDefinitions.Values.OrderBy(x => x.SchemaName))
            {
                foreach(var table in schema.TableDefinitions.Values.OrderBy(x => x.TableName))
                {
                    foreach(var cd in table.ConstraintDefinitions.Values.Where(x => x.Type == ConstraintType.ForeignKey)
                                                                           .OrderBy(x => x.ConstraintName))
                    {
                        WriteLine(IndentLineCreate + string.Format("Delete.ForeignKey(\"{0}\").OnTable(\"{1}\").InSchema(\"{2}\");"
                                                                  , cd.ConstraintName, cd.TableName, cd.SchemaName));
                    }
                }
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// Removes the same non-dbo schemas that WriteCodeCreateSchema created, in name order.
        /// </summary>
        protected void WriteCodeDeleteSchema(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Delete Schemas");
            foreach(var schema in catalog.SchemaDefinitions.Values.Where(x => x.SchemaName != "dbo")
                                                                  .OrderBy(x => x.SchemaName))
            {
                WriteLine(string.Format(IndentLineCreate + "Delete.Schema(\"{0}\");", schema.SchemaName));
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        protected void WriteCodeDeleteTable(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Delete Tables");
            foreach(var schema in catalog.SchemaDefinitions.Values.OrderBy(x => x.SchemaName))
            {
                foreach(var table in schema.TableDefinitions.Values.Where(x => x.Type == TableType.BaseTable && x.TableName != "VersionInfo")
                                                                   .OrderBy(x => x.TableName))
                {
                    WriteLine(string.Format(IndentLineCreate + "Delete.Table(\"{0}\").InSchema(\"{1}\");", table.TableName, schema.SchemaName));
                }
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// Removes the same unique indexes that WriteCodeCreateUniqueConstraint created, one line
        /// each.
        /// </summary>
        protected void WriteCodeDeleteUniqueConstraint(CatalogDefinition catalog)
        {
            WriteLine(IndentLineCreate + "#region Delete Unique Constraints");
            foreach(var schema in catalog.SchemaDefinitions.Values.OrderBy(x => x.SchemaName))
            {
                foreach(var table in schema.TableDefinitions.Values.OrderBy(x => x.TableName))
                {
                    foreach(var id in table.IndexDefinitions.Values.Where(x => !x.IsPrimaryKey && x.IsUnique)
                                                                       .OrderBy(x => x.IndexName))
                    {
                        WriteLine(IndentLineCreate + string.Format("Delete.UniqueConstraint(\"{0}\").FromTable(\"{1}\").InSchema(\"{2}\");"
                                                                  , id.IndexName, id.TableName, id.SchemaName));
                    }
                }
            }
            WriteLine(IndentLineCreate + "#endregion");
        }

        /// <summary>
        /// Removes objects in the reverse of Up: constraints first, then tables, then schemas.
        /// Foreign keys must be gone before the unique constraints they reference and before
        /// tables can be dropped, and tables before their schemas.
        /// </summary>
        protected void WriteMethodDown(CatalogDefinition cd)
        {
            // Same layout as Up: signature, opening brace, regions separated by blank lines,
            // closing brace and a trailing blank line.
            this.WriteLine(IndentMethod + "public override void Down()");
            this.WriteLine(IndentMethod + "{");
            WriteCodeDeleteConstraint(cd);
            WriteLine(string.Empty);
            WriteCodeDeleteUniqueConstraint(cd);
            WriteLine(string.Empty);
            WriteCodeDeleteTable(cd);
            WriteLine(string.Empty);
            WriteCodeDeleteSchema(cd);
            this.WriteLine(IndentMethod + "}");
            this.WriteLine(string.Empty);
        }

        /// <summary>
        /// The creation order matters: schemas, then tables, then unique constraints, foreign keys
        /// and indexes, which all need the tables to exist; a foreign key may reference a unique
        /// constraint.
        /// </summary>
        protected void WriteMethodUp(CatalogDefinition cd)
        {
            // Up is written before Down, so it appears first in the generated class.
            this.WriteLine(IndentMethod + "public override void Up()");
            this.WriteLine(IndentMethod + "{");
            WriteCodeCreateSchema(cd);
            WriteLine(string.Empty);
            WriteCodeCreateTable(cd);
            WriteLine(string.Empty);
            WriteCodeCreateUniqueConstraint(cd);
            WriteLine(string.Empty);
            WriteCodeCreateConstraint(cd);
            WriteLine(string.Empty);
            WriteCodeCreateIndex(cd);
            this.WriteLine(IndentMethod + "}");
            this.WriteLine(string.Empty);
        }

        /// <summary>
        /// Writes the using directives, then the namespace line and its opening brace.
        /// </summary>
        protected void WriteNamespaceBegin()
        {
            this.WriteLine("using System;");
            this.WriteLine("using FluentMigrator;");
            this.WriteLine("using FluentMigrator.Runner.Extensions;");
            this.WriteLine(string.Empty);
            // Without a Namespace the generated code goes into ProjectName.Migration.
            if(string.IsNullOrWhiteSpace(Namespace))
            {
                WriteLine("namespace ProjectName.Migration");
            }
            else
            {
                WriteLine(string.Format("namespace {0}", Namespace));
            }
            this.WriteLine("{");
        }

        /// <summary>
        /// Closes the brace opened by WriteNamespaceBegin and is the last write made by Write.
        /// </summary>
        protected void WriteNamespaceEnd()
        {
            this.WriteLine("}");
        }
    }
}
