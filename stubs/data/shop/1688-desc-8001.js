var desc='<p>精梳纯棉，透气吸汗</p>';
