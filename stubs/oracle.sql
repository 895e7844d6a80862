-- Stand-in for Oracle's database on PostgreSQL: the Oracle functions, the one-row table dual and
-- the implicit conversions that the library's SQL relies on.
create function nvl(anycompatible, anycompatible) returns anycompatible
    language sql immutable as 'select coalesce($1, $2)';
create table dual (dummy varchar(1));
insert into dual values ('X');
