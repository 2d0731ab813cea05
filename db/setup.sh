#!/usr/bin/env bash
# 启动 PostgreSQL，建立角色 mellatec（密码 mellatec）与数据库 mellatec（程序用）、mellatec_test（测试用），各自载入 schema.sql 与 seed.sql
set -e
cd "$(dirname "$0")"
pg_ctlcluster $(pg_lsclusters -h | head -n 1 | awk '{print $1, $2}') start >/dev/null 2>&1 || true
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'mellatec'\"" | grep -q 1 \
    || su postgres -c "psql -qc \"CREATE ROLE mellatec LOGIN PASSWORD 'mellatec'\""
for db in mellatec mellatec_test; do
    su postgres -c "dropdb --if-exists $db && createdb -O mellatec $db"
    PGPASSWORD=mellatec psql -h 127.0.0.1 -U mellatec -d $db -v ON_ERROR_STOP=1 -q -f schema.sql -f seed.sql
done
