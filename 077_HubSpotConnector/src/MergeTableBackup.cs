/*
 * Backs up a table before an insert by copying its rows into a second table, and restores it by
 * copying those rows back. Backup and Restore each start a request with SqlOperationHelper.L using
 * the stored transactionFlag. On any exception they call SqlOperationHelper.C with that exception
 * and rethrow. The field s links the two: Backup proceeds only when base.H(yI.r) is true and sets
 * s to yI.d, while Restore proceeds only when base.H(yI.d) is true and sets s back to yI.r.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    // 원본 테이블의 행을 백업 테이블로 복사하여 백업하는 객체
    internal sealed class MergeTableBackup : yI
    {
        /// <summary>
        /// Copy of the constructor argument, so every SqlOperationHelper.L and C call here receives
        /// the same flag that was given to the base.
        /// </summary>
        private bool transactionFlag;
        public MergeTableBackup(WriteContext context, bool transactionFlag, ILogger logger) : base(context, transactionFlag, logger) // 생성 함수
        {
            this.transactionFlag = transactionFlag;
        } // MergeTableBackup 생성 함수

        // Backup
        // 삽입을 수행하기 전 원본 테이블을 백업하는 함수
        public override void Backup(SqlTable sqlTable, WriteOptions mappingTable)
        {
            // When base.H(yI.r) returns false, Backup returns before touching B or any table.
            var tottotottot = base.H(yI.r);
            if (tottotottot == false) { return; }

            // B starts as yI.C(sqlTable) and is then replaced by the table that ah returns, so
            // Restore reads whichever table ah produced.
            B = yI.C(sqlTable);

            bool isTrans = true;
            try
            {
                {
                    SqlOperationHelper.L(this.t, true, this.transactionFlag, J);

                    try
                    {
                        B = this.t.ah(sqlTable, B, true, mappingTable);
                    }
                    catch (Exception ek)
                    {
                        // Each inner catch logs at level 2 only when J is non-null, then rethrows
                        // so the outer catch still runs.
                        if (J != null) { J.Log(2, LogModule.JJ.WithConnId(this.t.GetUserConnectionId()), "Unable to create the backup table of the '{0}' for backup. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                        throw;
                    }

                    try
                    {
                        // Rows go from sqlTable into B here; Restore calls the same k with the two
                        // tables swapped.
                        SqlOperationHelper.k(this.t, sqlTable, B);
                    }
                    catch (Exception ek)
                    {
                        if (J != null) { J.Log(2, LogModule.JJ.WithConnId(this.t.GetUserConnectionId()), "Unable to merge the original table '{0}' to the backup table for backup. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                        throw;
                    }

                    SqlOperationHelper.C(this.t, true, this.transactionFlag, J);
                    // Set only after the copy is committed, so Restore cannot copy from a partly
                    // filled or rolled-back backup.
                    this.s = yI.d;
                } // 트랜잭션 요청을 수행합니다.
            }
            catch (Exception ek)
            {
                // On failure s keeps its prior value, so a failed Backup does not enable Restore.
                SqlOperationHelper.C(this.t, true, this.transactionFlag, J, ek);
                throw;
            } // 에러 처리 구문
            finally { SqlOperationHelper.Y(this.t, isTrans); } // 트랜잭션 사용 종료
        } // Backup

        // Restore
        // 백업 테이블의 행으로 원본 테이블을 복원하는 함수
        public override void Restore(SqlTable sqlTable)
        {
            // Restore does nothing unless base.H(yI.d) returns true.
            var tottotottot = base.H(yI.d);
            if (tottotottot == false) { return; }

            var isTrans = true;
            try
            {
                {
                    SqlOperationHelper.L(this.t, true, this.transactionFlag, J);

                    try
                    {
                        // Runs before the copy from B; if it throws, nothing is copied back and
                        // the exception reaches the outer catch.
                        SqlOperationHelper.A(this.t, sqlTable);
                    }
                    catch (Exception ek)
                    {
                        if (J != null) { J.Log(2, LogModule.JJ.WithConnId(this.t.GetUserConnectionId()), "Unable to clear rows of the original table '{0}'. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                        throw;
                    }

                    try
                    {
                        SqlOperationHelper.k(this.t, this.B, sqlTable);
                        // j shares the copy's try block, so a failure in j is logged with the same
                        // merge-back message.
                        this.j(sqlTable);
                    }
                    catch (Exception ek)
                    {
                        if (J != null) { J.Log(2, LogModule.I.WithConnId(this.t.GetUserConnectionId()), "Unable to merge the backup table back to the original table '{0}' for restoration. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                        throw;
                    }

                    SqlOperationHelper.C(this.t, true, this.transactionFlag, J);
                    // Moving s back to yI.r after the commit lets a later Backup pass its
                    // base.H(yI.r) check.
                    this.s = yI.r;
                } // 트랜잭션 요청을 수행합니다.
            }
            catch (Exception ek)
            {
                SqlOperationHelper.C(this.t, true, this.transactionFlag, J, ek);
                throw;
            } // 트랜잭션 되돌림 시도
            finally { SqlOperationHelper.Y(this.t, isTrans); } // 트랜잭션 사용 종료
        } // Restore
    } // MergeTableBackup
} // HubSpotConnector
