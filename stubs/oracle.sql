-- Stand-in for Oracle's database on PostgreSQL: the Oracle functions, the one-row table dual and
-- the implicit conversions that the library's SQL relies on.
create function nvl(anycompatible, anycompatible) returns anycompatible
    language sql immutable as 'select coalesce($1, $2)';
create table dual (dummy varchar(1));
insert into dual values ('X');
-- Oracle compares a string with a number as numbers, and takes a number as its text in lpad and like.
create function oracle_eq(text, numeric) returns boolean language sql immutable as 'select $1::numeric = $2';
create operator = (leftarg = text, rightarg = numeric, function = oracle_eq);
create function oracle_like(numeric, text) returns boolean language sql immutable as 'select $1::text like $2';
create operator ~~ (leftarg = numeric, rightarg = text, function = oracle_like);
create function lpad(numeric, integer, text) returns text language sql immutable as 'select lpad($1::text, $2, $3)';
create function to_number(text) returns numeric language sql immutable as 'select $1::numeric';
