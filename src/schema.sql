-- The agent's data file (licmdbcust.s3db): the tables and columns that Database.cs reads.
-- Dates are TEXT 'yyyy-MM-dd' and amounts REAL.
CREATE TABLE family (
    _id INTEGER PRIMARY KEY,
    familycode TEXT,
    headname TEXT,
    address TEXT,
    email TEXT,
    mobileno TEXT,
    pin TEXT,
    pincode TEXT,
    religion TEXT,
    designation TEXT
);

CREATE TABLE client (
    _id INTEGER PRIMARY KEY,
    familycode TEXT,
    perscode TEXT,
    name TEXT,
    mobileno TEXT,
    email TEXT,
    sex TEXT,
    address TEXT,
    street TEXT,
    city TEXT,
    state TEXT,
    dob_a TEXT,
    dob_r TEXT,
    mar_date TEXT,
    designation TEXT,
    occupation TEXT,
    height TEXT,
    weight TEXT
);

CREATE TABLE policies (
    _id INTEGER PRIMARY KEY,
    policy_no TEXT,
    familycode TEXT,
    perscode TEXT,
    plan TEXT,
    term INTEGER,
    ppt INTEGER,
    payment_mode TEXT,
    premium REAL,
    tpremium REAL,
    sum_assured REAL,
    issue_date TEXT,
    comp_date TEXT,
    next_premium TEXT,
    pr_end_date TEXT,
    mat_date TEXT,
    mat_amount REAL,
    nominee TEXT,
    relation TEXT,
    agcode TEXT,
    loan REAL,
    loan_dt TEXT
);

CREATE TABLE plans (
    plan_no TEXT PRIMARY KEY,
    plan_name TEXT,
    plan_type TEXT,
    stax TEXT -- first-year rate/later-year rate, in percent, e.g. '4.5/2.25'
);

CREATE TABLE sb (
    policy_no TEXT,
    sb_duedate TEXT,
    sb_amount REAL
);

CREATE TABLE loan (
    policy_no TEXT,
    loaninterest REAL
);

CREATE TABLE agent (
    name TEXT,
    mobile TEXT,
    email TEXT,
    address TEXT,
    company TEXT,
    aboutus TEXT,
    photo TEXT,
    slogan TEXT,
    website TEXT
);
