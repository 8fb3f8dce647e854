using System;
using System.Data.Common;
using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    // 원본 테이블의 이름을 바꾸어 백업하는 객체
    internal sealed class RenameTableBackup : yI
    {
        /// <summary>
        /// Kept alongside the base class copy so that begin and commit calls here pass the same
        /// flag the object was built with.
        /// </summary>
        private bool transactionFlag;
        public RenameTableBackup(WriteContext context, bool transactionFlag, ILogger logger) : base(context, transactionFlag, logger) // 생성 함수
        {
            this.transactionFlag = transactionFlag;
        } // RenameTableBackup 생성 함수

        // Backup
        // 삽입을 수행하기 전 원본 테이블을 백업하는 함수
        public override void Backup(SqlTable sqlTable, WriteOptions mappingTable)
        {
            // Backup runs only when the base state check against yI.r passes; otherwise it returns
            // without touching the database.
            var tottotottot = base.H(yI.r);
            if (tottotottot == false) { return; }

            // The backup table name is derived from the original table, and Restore derives it
            // again the same way, so both must agree.
            var backupTable = yI.C(sqlTable);

            bool isTrans = true;
            try
            {
                {
                    SqlOperationHelper.L(this.t, true, transactionFlag, base.J);

                    try
                    {
                        // A leftover backup table would block the rename below. A failed drop is
                        // only logged, because the rename will surface a real conflict.
                        SqlOperationHelper.m((IDataAccess)this.t, backupTable); // 임시 테이블이 존재하면, 제거합니다.
                    }
                    catch (Exception ek)
                    {
                        if (base.J != null) { base.J.Log(5, LogModule.JJ.WithConnId(this.t.GetUserConnectionId()), "Unable to drop the table '{0}' for backup. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                    }

                    try
                    {
                        // The original table disappears under its own name here. Until Restore
                        // runs, writers target a fresh table.
                        SqlOperationHelper.g(this.t, sqlTable, backupTable); // 원본 테이블을 임시 테이블로 만드는 이름을 바꿉니다.
                    }
                    catch (Exception ek)
                    {
                        if (base.J != null) { base.J.Log(2, LogModule.JJ.WithConnId(this.t.GetUserConnectionId()).WithCode("[Insert Temporary Table Mode]"), "Unable to rename the table '{0}' for backup. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                        throw;
                    }

                    SqlOperationHelper.C(this.t, true, transactionFlag, base.J);
                    // State moves to yI.d only after the rename is committed, which lets Restore
                    // run; a failed rename or commit leaves the state unchanged.
                    this.s = yI.d;
                } // 트랜잭션 요청을 수행합니다.
            }
            catch (Exception ek)
            {
                // Any failure, including the rethrown rename error, goes through the error form of
                // C before propagating.
                SqlOperationHelper.C(this.t, true, transactionFlag, base.J, ek);
                throw;
            } // 에러 처리 구문
            finally { SqlOperationHelper.Y(this.t, isTrans); } // 트랜잭션 사용 종료
        } // Backup

        // Restore
        // 백업 테이블의 이름을 되돌려 원본 테이블을 복원하는 함수
        public override void Restore(SqlTable sqlTable)
        {
            // Restore only acts after a successful Backup has set yI.d, so a repeated or premature
            // call is a no-op.
            var tottotottot = base.H(yI.d);
            if (tottotottot == false) { return; }

            var isTrans = true;
            try
            {
                {
                    SqlOperationHelper.L(this.t, true, transactionFlag, base.J);

                    // The table written after backup must be dropped first, or the rename back
                    // would collide with it; a failed drop aborts the restore.
                    try { SqlOperationHelper.m((IDataAccess)this.t, sqlTable); }
                    catch (Exception ek)
                    {
                        if (base.J != null) { base.J.Log(5, LogModule.JJ.WithConnId(this.t.GetUserConnectionId()), "Unable to drop the table '{0}' for restoration. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                        throw;
                    }

                    SqlTable tempTable = yI.C(sqlTable);

                    try
                    {
                        // The backup table takes the original name again; once that is committed,
                        // state returns to yI.r so another Backup can run.
                        SqlOperationHelper.g(this.t, tempTable, sqlTable);
                    }
                    catch (Exception ek)
                    {
                        if (base.J != null) { base.J.Log(2, LogModule.JJ.WithConnId(this.t.GetUserConnectionId()), "Unable to rename the backup table back to the table '{0}' for restoration. Error: {1}", new object[] { sqlTable.GetFullName(), StringHelper.kP(ek) }); }
                        throw;
                    }

                    SqlOperationHelper.C(this.t, true, transactionFlag, base.J);
                    this.s = yI.r;
                } // 트랜잭션 요청을 수행합니다.
            }
            catch (Exception ek)
            {
                SqlOperationHelper.C(this.t, true, transactionFlag, base.J, ek);
                throw;
            } // 트랜잭션 되돌림 시도
            finally { SqlOperationHelper.Y(this.t, isTrans); } // 트랜잭션 사용 종료
        } // Restore
    } // RenameTableBackup
} // HubSpotConnector
